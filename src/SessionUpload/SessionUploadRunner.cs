using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Talmevel.AmazonS3;
using Talmevel.Authorization;
using Talmevel.FileSystem;
using Talmevel.Manifest;

using Talmevel.Properties;

using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// Runs one whole upload: manifest, session creation, file upload, completion, waiting for
    /// processing, then building the share link.
    /// </summary>
    public class SessionUploadRunner : ISessionUploadRunner
    {
        private readonly IManifestInfoFactory _manifestInfoFactory;
        private readonly IManifestWriter _manifestWriter;
        private readonly ISessionUploadManager _sessionUploadManager;
        private readonly IAuthorizationManager _authorizationManager;
        private readonly IAmazonS3UploaderFactory _amazonS3UploaderFactory;
        private readonly ITotalProgressListenerFactory _totalProgressListenerFactory;
        private readonly IFileInfoFactory _fileInfoFactory;
        private readonly IFile _file;
        private readonly IProcess _process;
        private readonly ITask _task;

        public string OutputTitle { get; set; }
        public string OutputDescription { get; set; }
        public bool IncludeCaptions { get; set; }

        public SessionUploadRunner(
            IManifestInfoFactory manifestInfoFactory,
            IManifestWriter manifestWriter,
            ISessionUploadManager sessionUploadManager,
            IAuthorizationManager authorizationManager,
            IAmazonS3UploaderFactory amazonS3UploaderFactory,
            ITotalProgressListenerFactory totalProgressListenerFactory,
            IFileInfoFactory fileInfoFactory,
            IFile file,
            IProcess process,
            ITask task)
        {
            _manifestInfoFactory = manifestInfoFactory ?? throw new ArgumentNullException(nameof(manifestInfoFactory));
            _manifestWriter = manifestWriter ?? throw new ArgumentNullException(nameof(manifestWriter));
            _sessionUploadManager = sessionUploadManager ?? throw new ArgumentNullException(nameof(sessionUploadManager));
            _authorizationManager = authorizationManager ?? throw new ArgumentNullException(nameof(authorizationManager));
            _amazonS3UploaderFactory = amazonS3UploaderFactory ?? throw new ArgumentNullException(nameof(amazonS3UploaderFactory));
            _totalProgressListenerFactory = totalProgressListenerFactory ?? throw new ArgumentNullException(nameof(totalProgressListenerFactory));
            _fileInfoFactory = fileInfoFactory ?? throw new ArgumentNullException(nameof(fileInfoFactory));
            _file = file ?? throw new ArgumentNullException(nameof(file));
            _process = process ?? throw new ArgumentNullException(nameof(process));
            _task = task ?? throw new ArgumentNullException(nameof(task));
        }

        /// <summary>
        /// Runs all of the steps of the Talmevel session upload process. First a manifest file is created.
        /// Next, a session upload is created. After amazon starts uploading, the function waits
        /// for a completed session. Once the session is completed, the manifest file is deleted.
        /// </summary>
        /// <param name="files">Files selected for Talmevel Upload</param>
        /// <param name="outputListener">Out put listener for managing upload progress</param>
        /// <param name="cancellationToken">Cancellation token to cancel upload</param>
        /// <returns>OutputResultInfo</returns>
        public async Task<OutputResultInfo> RunSessionUploadAsync(IEnumerable<FileMetadata> files, IOutputListener outputListener, CancellationToken cancellationToken)
        {
            string shareLocationUrl;

            // The manifest is written before the session exists and is always deleted in finally,
            // even on failure.
            var manifestFilePath = await WriteManifestFileAsync(files).ConfigureAwait(false);
            // Sizes are measured up front, so the progress total is fixed before any upload
            // starts.
            var sessionUploadFiles = GetSessionUploadFiles(files, manifestFilePath);

            var totalProgressListener = _totalProgressListenerFactory.CreateTotalProgressListener(sessionUploadFiles.TotalFileSize, outputListener);
            totalProgressListener.Start();

            var outputResultInfo = new OutputResultInfo();
            // Starts as an empty instance so the cleanup handlers have an ID to pass even when
            // creation itself failed. That ID is then an empty Guid, and the delete failure is
            // swallowed.
            var sessionUploadInfo = new SessionUploadInfo();
            try
            {
                sessionUploadInfo = await _sessionUploadManager.CreateSessionUploadAsync().ConfigureAwait(false);

                await UploadAllFilesAsync(sessionUploadFiles, sessionUploadInfo.UploadTarget, totalProgressListener, cancellationToken)
                    .ConfigureAwait(false);

                // The server turns a draft into a session only after it is told the upload
                // completed, so this update must come before polling for SessionId.
                sessionUploadInfo.State = SessionUploadStatus.UploadComplete;
                await _sessionUploadManager.UpdateSessionUploadAsync(sessionUploadInfo).ConfigureAwait(false);

                // session upload must be completed before session id is set and returned
                sessionUploadInfo.SessionId = await GetSessionIdAsync(sessionUploadInfo.ID, cancellationToken).ConfigureAwait(false);
                shareLocationUrl = "https://" + _authorizationManager.Domain + SessionUploadConstants.ShareLocationSuffix.Replace(SessionUploadConstants.SessionIdToken, sessionUploadInfo.SessionId.ToString());

                outputResultInfo.Result = OutputResult.Success;
                outputResultInfo.Message = Resources.IDS_UploadSuccess;
                outputResultInfo.OutputLocation = shareLocationUrl;
                outputResultInfo.OpenOutputDestinationAction = () => { _process.Start(shareLocationUrl); };
                outputResultInfo.ClipboardData = shareLocationUrl;
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                // The user may have deleted a file in the output directory
                // while the upload was occurring, which will cause a FileNotFoundException
                // to be thrown.
                await _sessionUploadManager.DeleteSessionUploadAsync(sessionUploadInfo.ID).ConfigureAwait(false);

                outputResultInfo.Result = OutputResult.UploadError;
                outputResultInfo.Message = string.Format(CultureInfo.InvariantCulture,
                    Resources.IDS_FileNotFoundMessage, fileNotFoundException.FileName);
            }
            catch (OperationCanceledException)
            {
                // Covers a user cancel and a lost connection, which both surface as
                // OperationCanceledException.
                await _sessionUploadManager.DeleteSessionUploadAsync(sessionUploadInfo.ID).ConfigureAwait(false);

                outputResultInfo.Result = OutputResult.CanceledByUser;
                outputResultInfo.Message = Resources.IDS_UploadCancelledMessage;
            }
            finally
            {
                _file.Delete(manifestFilePath);
            }

            // Reached only when one of the handled outcomes occurred; any other exception skips
            // Finish.
            totalProgressListener.Finish();

            return outputResultInfo;
        }

        private async Task<string> WriteManifestFileAsync(IEnumerable<FileMetadata> outputFiles)
        {
            // Assumes at least one output file, since First throws on an empty sequence. The
            // manifest is placed next to the first output.
            var directoryName = Path.GetDirectoryName(outputFiles.First().FilePath);
            var manifestFileName = _manifestInfoFactory.GenerateManifestFileName();
            var manifestFilePath = Path.Combine(directoryName, manifestFileName);

            var manifestInfo = _manifestInfoFactory.CreateManifestInfo(outputFiles, manifestFilePath, OutputTitle, OutputDescription, IncludeCaptions);
            await _manifestWriter.WriteManifestAsync(manifestInfo).ConfigureAwait(false);

            return manifestFilePath;
        }

        private SessionUploadFiles GetSessionUploadFiles(IEnumerable<FileMetadata> outputFiles, string manifestFilePath)
        {
            // Determine total upload size and files to upload

            // Manifest
            var totalFileSize = _fileInfoFactory.CreateFileInfo(manifestFilePath).Length;

            // The manifest goes first, ahead of captions and outputs.
            var filePathsToUpload = new List<string>() { manifestFilePath };


            // Include captions only if they exist
            if (IncludeCaptions)
            {
                // Captions - Plugin Framework does not provide a way to determine captions location itself and we are getting the whole result too late
                // Thus, we have to assume the following:
                // 1) Captions are being generated in the same folder as output file
                // 2) Captions have the same name as output file
                // 3) Extension is .srt

                // Get the output file directory path
                var outputFileDirectoryPath = Path.GetDirectoryName(outputFiles.First().FilePath);
                // Get the output file name without an extension
                var outputFileWithoutExtension = Path.GetFileNameWithoutExtension(outputFiles.First().FilePath);
                // Compose a srtFilePath
                var srtFilePath = Path.Combine(outputFileDirectoryPath, outputFileWithoutExtension + ManifestConstants.CaptionFileExtension);

                // It should be safe to include captions as far as we can check.
                if (_file.Exists(srtFilePath))
                {
                    var srtFileInfo = _fileInfoFactory.CreateFileInfo(srtFilePath);

                    // Caption size is taken from disk. Output sizes come from FileMetadata, so the
                    // total may differ from the actual bytes if that metadata is stale.
                    totalFileSize += srtFileInfo.Length;
                    filePathsToUpload.Add(srtFilePath);
                }
            }

            // Outputs
            foreach (var outputFile in outputFiles)
            {
                filePathsToUpload.Add(outputFile.FilePath);
                totalFileSize += outputFile.FileSize;
            }

            return new SessionUploadFiles
            {
                FilePathsToUpload = filePathsToUpload,
                TotalFileSize = totalFileSize
            };
        }

        /// <summary>
        /// Files are uploaded one at a time in list order, all reporting to the shared progress
        /// listener. Existence is checked again just before each upload because files may be
        /// deleted meanwhile.
        /// </summary>
        private async Task UploadAllFilesAsync(SessionUploadFiles sessionUploadFiles, string uploadTarget, ITotalProgressListener totalProgressListener, CancellationToken cancellationToken)
        {
            foreach (var filePath in sessionUploadFiles.FilePathsToUpload)
            {
                if (!_file.Exists(filePath))
                {
                    // An empty message keeps the path in FileName, which the runner shows to the
                    // user.
                    throw new FileNotFoundException(string.Empty, filePath);
                }

                var amazonS3Uploader = _amazonS3UploaderFactory.CreateAmazonS3Uploader(totalProgressListener, cancellationToken, filePath, uploadTarget);
                await amazonS3Uploader.UploadFileAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Polls every SessionIdRetryDelay until SessionId is set or the cancellation token is
        /// cancelled. It has no upper bound.
        /// </summary>
        private async Task<Guid?> GetSessionIdAsync(Guid sessionUploadId, CancellationToken cancellationToken)
        {
            // Draft will become a session upon successful upload processing, and Session Id for processed session file is not null
            var sessionUploadInfo = await _sessionUploadManager.GetSessionUploadInfoAsync(sessionUploadId).ConfigureAwait(false);

            while (!sessionUploadInfo.SessionId.HasValue)
            {
                // Sleep while upload is being processed
                await _task.Delay(SessionUploadConstants.SessionIdRetryDelay).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                sessionUploadInfo = await _sessionUploadManager.GetSessionUploadInfoAsync(sessionUploadId).ConfigureAwait(false);
            }

            return sessionUploadInfo.SessionId;
        }
    }
}
