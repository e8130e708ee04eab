using Amazon.S3.Model;
using System.Threading.Tasks;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// An interface for an object that uploads a file to Amazon S3.
    /// </summary>
    public interface IAmazonS3Uploader
    {
        /// <summary>
        /// Uploads a file to Amazon S3 as an asynchronous operation.
        /// </summary>
        /// <returns>A task representing the asynchronous operation. The value of its Result property contains a <see cref="CompleteMultipartUploadResponse"/> from S3.</returns>
        Task<CompleteMultipartUploadResponse> UploadFileAsync();
    }
}
