/*
 * Exposes a FileInfo's size through IFileInfo so callers can substitute the file system.
 */
using System;
using System.IO;

namespace Talmevel.FileSystem
{
    public class FileInfoWrapper : IFileInfo
    {
        private readonly FileInfo _fileInfo;

        public FileInfoWrapper(FileInfo fileInfo)
        {
            _fileInfo = fileInfo ?? throw new ArgumentNullException(nameof(fileInfo));
        }

        /// <summary>
        /// FileInfo.Length throws FileNotFoundException when the file does not exist.
        /// </summary>
        public long Length
        {
            get
            {
                return _fileInfo.Length;
            }
        }
    }
}
