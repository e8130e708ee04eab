/*
 * Holds the runner's upload list and the byte count summed over it.
 */
using System.Collections.Generic;

namespace Talmevel.SessionUpload
{
    public class SessionUploadFiles
    {
        public IEnumerable<string> FilePathsToUpload { get; set; }
        public long TotalFileSize { get; set; }
    }
}
