using Amazon.S3;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// Factory for creating clients for communicating with S3.
    /// </summary>
    public interface IAmazonS3ClientFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="AmazonS3Client"/> for the given AWS Access Key ID, AWS Secret Access Key and client configuration.
        /// </summary>
        /// <param name="awsAccessKeyId">The AWS Access Key ID.</param>
        /// <param name="awsSecretAccessKey">The AWS Secret Access Key.</param>
        /// <param name="clientConfig">The client configuration.</param>
        /// <returns>The instance of <see cref="AmazonS3Client"/>.</returns>
        IAmazonS3 CreateAmazonS3Client(string awsAccessKeyId, string awsSecretAccessKey, AmazonS3Config clientConfig);
    }
}
