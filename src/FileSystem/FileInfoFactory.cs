/*
 * Wraps a new FileInfo for the given path in a FileInfoWrapper behind IFileInfo.
 */
using System.IO;

namespace Talmevel.FileSystem
{
    public class FileInfoFactory : IFileInfoFactory
    {
        public IFileInfo CreateFileInfo(string filePath)
        {
            return new FileInfoWrapper(new FileInfo(filePath));
        }
    }
}
