namespace Talmevel.FileSystem
{
    public interface IFileInfoFactory
    {
        IFileInfo CreateFileInfo(string filePath);
    }
}
