namespace Talmevel.FileSystem
{
    /// <summary>
    /// Interface for the file system wrapper for <c>System.IO.FileInfo</c>
    /// </summary>
    public interface IFileInfo
    {
        /// <summary>
        /// Gets the size, in bytes, of the current file.
        /// </summary>
        long Length { get; }
    }
}
