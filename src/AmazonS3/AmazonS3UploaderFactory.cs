/*
 * Builds AmazonS3Uploader instances, each bound to one file, one upload target, one progress
 * listener and one cancellation token. The client factory, file-info factory and internet checker
 * held here are shared by every uploader it creates. The constructor rejects null dependencies,
 * but filePath and uploadTarget are passed through unchecked.
 */
using Talmevel.FileSystem;
using Talmevel.Rest;
using System;
using System.Threading;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// Creates uploaders that upload content to Amazon Simple Storage Service (S3).
    /// </summary>
    public class AmazonS3UploaderFactory : IAmazonS3UploaderFactory
    {
        private readonly IAmazonS3ClientFactory _amazonS3ClientFactory;
        private readonly IFileInfoFactory _fileInfoFactory;
        private readonly IInternetChecker _internetChecker;

        public AmazonS3UploaderFactory(IAmazonS3ClientFactory amazonS3ClientFactory, IFileInfoFactory fileInfoFactory, IInternetChecker internetChecker)
        {
            _amazonS3ClientFactory = amazonS3ClientFactory ?? throw new ArgumentNullException(nameof(amazonS3ClientFactory));
            _fileInfoFactory = fileInfoFactory ?? throw new ArgumentNullException(nameof(fileInfoFactory));
            _internetChecker = internetChecker ?? throw new ArgumentNullException(nameof(internetChecker));
        }

        public IAmazonS3Uploader CreateAmazonS3Uploader(
            ITotalProgressListener totalProgressListener,
            CancellationToken cancellationToken,
            string filePath,
            string uploadTarget)
        {
            // Each call returns a new uploader, while the three shared dependencies stay the same
            // instances for all of them.
            return new AmazonS3Uploader(
                _amazonS3ClientFactory,
                _fileInfoFactory,
                totalProgressListener,
                _internetChecker,
                cancellationToken,
                filePath,
                uploadTarget);

        }
    }
}
