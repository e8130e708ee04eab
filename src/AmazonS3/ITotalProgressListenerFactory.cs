using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// A factory for creating objects that track the total progress of a session upload.
    /// </summary>
    public interface ITotalProgressListenerFactory
    {
        /// <summary>
        /// Creates a TotalProgressListener object.
        /// </summary>
        /// <param name="totalFileSize">The total size of all the files being uploaded.</param>
        /// <param name="outputListener">An object that is used to report the upload's progress.</param>
        /// <returns>The newly-created TotalProgressListener object.</returns>
        ITotalProgressListener CreateTotalProgressListener(long totalFileSize, IOutputListener outputListener);
    }
}
