// Stand-in for the host's plug-in SDK: one file that the host produced for an output plug-in.
namespace TechSmith.ExtensibilityFramework.Plugins
{
    public class FileMetadata
    {
        /// <summary>
        /// The full path of the file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The size of the file in bytes.
        /// </summary>
        public long FileSize { get; set; }
    }
}
