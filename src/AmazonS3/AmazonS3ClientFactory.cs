using Amazon.S3;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// Factory for creating instances of <see cref="AmazonS3Client"/>.
    /// </summary>
    public class AmazonS3ClientFactory : IAmazonS3ClientFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="AmazonS3Client"/> for the given AWS Access Key ID, AWS Secret Access Key and client configuration.
        /// </summary>
        /// <param name="awsAccessKeyId">The AWS Access Key ID.</param>
        /// <param name="awsSecretAccessKey">The AWS Secret Access Key.</param>
        /// <param name="clientConfig">The client configuration.</param>
        /// <returns>The instance of <see cref="AmazonS3Client"/>.</returns>
        public IAmazonS3 CreateAmazonS3Client(string awsAccessKeyId, string awsSecretAccessKey, AmazonS3Config clientConfig)
        {
            // Each call builds a new client holding the given keys. The factory keeps no
            // reference, so the caller owns the IDisposable client and its disposal.
            return new AmazonS3Client(awsAccessKeyId, awsSecretAccessKey, clientConfig);
        }
    }
}
