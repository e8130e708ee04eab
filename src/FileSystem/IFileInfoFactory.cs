namespace Talmevel.FileSystem
{
    /// <summary>
    /// Interface for the file system wrapper factory for <c>System.IO.FileInfo</c>
    /// </summary>
    public interface IFileInfoFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IFileInfo"/>.
        /// </summary>
        /// <param name="filePath">The source file path.</param>
        /// <returns>An <see cref="IFileInfo"/> instance.</returns>
        IFileInfo CreateFileInfo(string filePath);
    }
}
