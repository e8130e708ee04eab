/*
 * Forwards existence checks and deletes to System.IO.File so callers can substitute the file
 * system.
 */
using System.IO;

namespace Talmevel.FileSystem
{
    public class FileWrapper : IFile
    {
        public bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        public void Delete(string filePath)
        {
            File.Delete(filePath);
        }
    }
}
