using System.Threading;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// A factory that creates objects for performing multipart uploads to Amazon S3.
    /// </summary>
    public interface IAmazonS3UploaderFactory
    {
        /// <summary>
        /// Creates an object for performing multipart uploads to Amazon S3.
        /// </summary>
        /// <param name="totalProgressListener">An object that tracks total progress of file upload.</param>
        /// <param name="cancellationToken">A token that allows for the operation to be cancelled.</param>
        /// <param name="filePath">The full path of the file on disk to be uploaded.</param>
        /// <param name="uploadTarget">The upload target to send the file to.</param>
        /// <returns>A newly created object to use for file uploads.</returns>
        IAmazonS3Uploader CreateAmazonS3Uploader(ITotalProgressListener totalProgressListener, CancellationToken cancellationToken, string filePath, string uploadTarget);
    }
}
