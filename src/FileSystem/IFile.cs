namespace Talmevel.FileSystem
{
    /// <summary>
    /// Interface for the file system wrapper for <c>System.IO.File</c>
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// Determines whether the specified file exists.
        /// </summary>
        /// <param name="filePath">The source file path.</param>
        /// <returns><c>true</c> if the caller has the required permissions and <c>path</c> contains the name of an existing file; otherwise, <c>false</c>.</returns>
        bool Exists(string filePath);

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="filePath">The source file path.</param>
        void Delete(string filePath);
    }
}
