using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.AmazonS3
{
    public class TotalProgressListenerFactory : ITotalProgressListenerFactory
    {
        /// <summary>
        /// Creates a <see cref="TotalProgressListener"/>.
        /// </summary>
        /// <param name="totalFileSize">The total file size to monitor in bytes.</param>
        /// <param name="outputListener">The plugin output listener to receive progress updates.</param>
        /// <returns>The <see cref="TotalProgressListener"/>.</returns>
        public ITotalProgressListener CreateTotalProgressListener(long totalFileSize, IOutputListener outputListener)
        {
            // Throws when totalFileSize is zero or negative or outputListener is null, so an empty
            // file cannot get a listener.
            return new TotalProgressListener(totalFileSize, outputListener);
        }
    }
}
