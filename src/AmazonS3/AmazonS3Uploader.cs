using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Talmevel.FileSystem;
using Talmevel.Rest;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Talmevel.AmazonS3
{
    /// <summary>
    /// Uploads content to Amazon Simple Storage Service (S3).
    /// </summary>
    public class AmazonS3Uploader : IAmazonS3Uploader
    {
        private const string S3_RESOURCE_DATA_DESTINATION_NAME = AmazonConstants.UploadBucketName;
        /// <summary>
        /// 5 * 1024 * 1024 = 5,242,880 bytes per part. Every part except the last is this size.
        /// </summary>
        private const long S3_MULTIPART_PART_SIZE_IN_BYTES = AmazonConstants.UploadPartSize;
        /// <summary>
        /// The upload target must contain this delimiter. The service URL is everything up to and
        /// including it, e.g. "&lt;service&gt;/Talmevel/Upload/a/b" gives
        /// "&lt;service&gt;/Talmevel/".
        /// </summary>
        private const string UPLOAD_TARGET_SERVICE_URL_DELIM = AmazonConstants.UploadTargetPathFragment_Talmevel;
        /// <summary>
        /// The key prefix is everything after this delimiter. For the target above it is "a/b".
        /// </summary>
        private const string UPLOAD_TARGET_KEY_PREFIX_DELIM = AmazonConstants.UploadTargetPathFragment_TalmevelUpload;

        private readonly IAmazonS3ClientFactory _amazonS3ClientFactory;
        private readonly IFileInfoFactory _fileInfoFactory;
        private readonly ITotalProgressListener _totalProgressListener;
        private readonly IInternetChecker _internetChecker;
        private readonly CancellationToken _cancellationToken;

        private readonly string _filePath;
        private readonly string _uploadTarget;

        public AmazonS3Uploader(
            IAmazonS3ClientFactory amazonS3ClientFactory,
            IFileInfoFactory fileInfoFactory,
            ITotalProgressListener totalProgressListener,
            IInternetChecker internetChecker,
            CancellationToken cancellationToken,
            string filePath,
            string uploadTarget)
        {
            _amazonS3ClientFactory = amazonS3ClientFactory ?? throw new ArgumentNullException(nameof(amazonS3ClientFactory));
            _fileInfoFactory = fileInfoFactory ?? throw new ArgumentNullException(nameof(fileInfoFactory));
            _totalProgressListener = totalProgressListener ?? throw new ArgumentNullException(nameof(totalProgressListener));
            _internetChecker = internetChecker ?? throw new ArgumentNullException(nameof(internetChecker));
            _cancellationToken = cancellationToken;
            _filePath = filePath;
            _uploadTarget = uploadTarget;
        }

        /// <summary>
        /// Uploads content to Amazon S3.
        /// </summary>
        /// <returns>An asynchronous operation.</returns>
        public async Task<CompleteMultipartUploadResponse> UploadFileAsync()
        {
            // One client serves the initiate, part and complete requests of this upload, and is
            // disposed when it ends.
            using IAmazonS3 s3Client = CreateS3Client();

            InitiateMultipartUploadResponse initiateUploadResponse = null;
            // The helper returns a plain Task, so the response is captured through the closure.
            await RunUploadFuncWithRetryAsync(async () => {
                initiateUploadResponse = await InitiateUploadAsync(s3Client);
            });
            // Cancellation is checked after each stage so that no later request is started once
            // the token is cancelled.
            _cancellationToken.ThrowIfCancellationRequested();

            var uploadId = initiateUploadResponse.UploadId;
            var uploadPartResponses = await UploadPartsAsync(s3Client, uploadId);
            _cancellationToken.ThrowIfCancellationRequested();

            CompleteMultipartUploadResponse completeUploadResponse = null;
            await RunUploadFuncWithRetryAsync(async () => {
                completeUploadResponse = await CompleteUploadAsync(s3Client, uploadId, uploadPartResponses);
            });
            _cancellationToken.ThrowIfCancellationRequested();

            return completeUploadResponse;
        }

        /// <summary>
        /// Runs <paramref name="uploadFunc"/> function asynchronously with retries.
        /// </summary>
        /// <param name="uploadFunc">
        /// Upload function to run.
        /// </param>
        /// <returns>An asynchronous operation.</returns>
        private async Task RunUploadFuncWithRetryAsync(Func<Task> uploadFunc)
        {
            // A retry happens only when the inner exception is a WebException and the checker
            // reports no connection. Every other failure propagates unchanged.
            try
            {
                await uploadFunc();
            }
            catch (Exception e) when (e.InnerException is WebException && !_internetChecker.IsConnectedToInternet())
            {
                // A retry happens after each successful reconnect, with no cap on the number of
                // attempts.
                if (_internetChecker.TryToReconnectToInternet())
                {
                    await RunUploadFuncWithRetryAsync(uploadFunc);
                }
                else
                {
                    // Losing the connection for good surfaces as a cancellation, not as the
                    // original error.
                    throw new OperationCanceledException();
                }
            }
        }

        /// <summary>
        /// Creates s3 client.
        /// </summary>
        /// <returns>An s3 client.</returns>
        private IAmazonS3 CreateS3Client()
        {
            var serviceUri = new Uri(GetServiceUrlFromUploadTarget());

            var s3Config = new AmazonS3Config
            {
                ServiceURL = serviceUri.AbsoluteUri,
                UseHttp = serviceUri.Scheme == "http"
            };

            return _amazonS3ClientFactory.CreateAmazonS3Client(string.Empty, string.Empty, s3Config);
        }

        /// <summary>
        /// Initiates upload.
        /// </summary>
        /// <param name="s3Client">The s3 client.</param>
        /// <returns>
        /// The asynchronous operation with <see cref="InitiateMultipartUploadResponse"/>.
        /// </returns>
        private async Task<InitiateMultipartUploadResponse> InitiateUploadAsync(IAmazonS3 s3Client)
        {
            var fileKey = GetFileKeyFromUploadTarget();

            var uploadRequest = new InitiateMultipartUploadRequest { BucketName = S3_RESOURCE_DATA_DESTINATION_NAME, Key = fileKey };
            uploadRequest.Headers.ContentLength = 0; // Work around for "ContentLength must be specified" exception.
            return await s3Client.InitiateMultipartUploadAsync(uploadRequest, _cancellationToken);
        }

        /// <summary>
        /// Uploads parts.
        /// </summary>
        /// <param name="s3Client">The s3 client.</param>
        /// <param name="uploadId">The upload id.</param>
        /// <returns>
        /// The asynchronous operation with the collection of <see cref="UploadPartResponse"/>.
        /// </returns>
        private async Task<IEnumerable<UploadPartResponse>> UploadPartsAsync(IAmazonS3 s3Client, string uploadId)
        {

            // The size is read once, so the file must not change length while the parts are sent.
            var fileInfo = _fileInfoFactory.CreateFileInfo(_filePath);
            var fileSize = fileInfo.Length;
            var fileKey = GetFileKeyFromUploadTarget();

            var uploadResponses = new List<UploadPartResponse>();
            var partNumber = 1;
            long filePosition = 0;
            // A zero-length file sends one empty part, since the complete request needs at least one.
            while (filePosition < fileSize || partNumber == 1)
            {
                var uploadPartRequest = new UploadPartRequest
                {
                    BucketName = S3_RESOURCE_DATA_DESTINATION_NAME,
                    Key = fileKey,
                    UploadId = uploadId,
                    PartNumber = partNumber,
                    PartSize = S3_MULTIPART_PART_SIZE_IN_BYTES,
                    FilePosition = filePosition,
                    FilePath = _filePath
                };

                UploadPartResponse uploadPartResponse = null;
                // Each part is retried on its own with the same request, so parts that already
                // finished are not resent.
                await RunUploadFuncWithRetryAsync(async () => {
                    uploadPartResponse = await s3Client.UploadPartAsync(uploadPartRequest, _cancellationToken);
                });

                // Responses are added in part-number order, which the complete request relies on.
                uploadResponses.Add(uploadPartResponse);
                _cancellationToken.ThrowIfCancellationRequested();

                // Progress is added only after a part succeeds, so a retried part counts once. A
                // 12,582,912-byte file reports 5,242,880, 5,242,880, then 2,097,152.
                var bytesUploaded = Math.Min(S3_MULTIPART_PART_SIZE_IN_BYTES, fileSize - filePosition);
                _totalProgressListener.AddProgress(bytesUploaded);

                partNumber++;
                // The position always advances by a full part, so the loop ends once it reaches or
                // passes the file size.
                filePosition += S3_MULTIPART_PART_SIZE_IN_BYTES;
            }

            return uploadResponses;
        }

        /// <summary>
        /// Completes upload.
        /// </summary>
        /// <param name="s3Client">The s3 client.</param>
        /// <param name="uploadId">The upload id.</param>
        /// <param name="partResponses">The part responses.</param>
        /// <returns>
        /// The asynchronous operation with <see cref="CompleteMultipartUploadResponse"/>.
        /// </returns>
        private async Task<CompleteMultipartUploadResponse> CompleteUploadAsync(IAmazonS3 s3Client, string uploadId, IEnumerable<UploadPartResponse> partResponses)
        {
            var fileKey = GetFileKeyFromUploadTarget();

            var completeRequest = new CompleteMultipartUploadRequest
            {
                BucketName = S3_RESOURCE_DATA_DESTINATION_NAME,
                Key = fileKey,
                UploadId = uploadId,
            };
            // ETags and part numbers are taken from the part responses.
            completeRequest.AddPartETags(partResponses);

            return await s3Client.CompleteMultipartUploadAsync(completeRequest, _cancellationToken);

        }

        /// <summary>
        /// Gets the service url from the upload target.
        /// </summary>
        /// <returns>The service url.</returns>
        private string GetServiceUrlFromUploadTarget()
        {
            var serviceUrlIndex = _uploadTarget.IndexOf(UPLOAD_TARGET_SERVICE_URL_DELIM, StringComparison.InvariantCulture);
            return _uploadTarget.Substring(0, serviceUrlIndex + UPLOAD_TARGET_SERVICE_URL_DELIM.Length);
        }

        /// <summary>
        /// Gets the key prefix from the upload target.
        /// </summary>
        /// <returns>The key prefix.</returns>
        private string GetFileKeyPrefixFromUploadTarget()
        {
            var keyPrefixDelimIndex = _uploadTarget.IndexOf(UPLOAD_TARGET_KEY_PREFIX_DELIM, StringComparison.InvariantCulture);
            return _uploadTarget.Substring(keyPrefixDelimIndex + UPLOAD_TARGET_KEY_PREFIX_DELIM.Length, _uploadTarget.Length - UPLOAD_TARGET_KEY_PREFIX_DELIM.Length - keyPrefixDelimIndex);
        }

        /// <summary>
        /// Gets the file key from the upload target.
        /// </summary>
        /// <returns>The file key.</returns>
        private string GetFileKeyFromUploadTarget()
        {
            // Path.Combine joins with '\' on Windows, so the result is turned into a key with '/'.
            // For example, prefix "a/b" and file "C:\v\talk.mp4" give "a/b/talk.mp4".
            return System.IO.Path.Combine(GetFileKeyPrefixFromUploadTarget(), System.IO.Path.GetFileName(_filePath)).Replace('\\', '/');
        }
    }
}
