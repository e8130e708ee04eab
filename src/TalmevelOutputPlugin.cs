using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OutputUtils;
using Talmevel.AmazonS3;
using Talmevel.Authorization;
using Talmevel.FileSystem;
using Talmevel.Manifest;
using Talmevel.Preferences;
using Talmevel.Properties;
using Talmevel.Rest;
using Talmevel.SessionUpload;
using Talmevel.UI;
using Talmevel.Xml;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel
{
    /// <summary>
    /// The plug-in class that the host creates: it joins the plug-in's classes, keeps the user's
    /// tokens in the preferences file and runs the host's outputs.
    /// </summary>
    public class TalmevelOutputPlugin
    {
        private readonly IPreferencesManager<TalmevelPreferences> _preferencesManager;
        private readonly IShareDialogFactory _shareDialogFactory;
        private readonly ISessionUploadRunner _sessionUploadRunner;

        public TalmevelOutputPlugin(IProtocolContext protocolContext)
            : this(protocolContext, new ProcessWrapper(), new InternetChecker(new NativeMethodsWrapper(), new MessageBoxWrapper()), new ShareDialogFactory())
        {
        }

        /// <summary>
        /// Takes the desktop- and WPF-bound pieces; everything else is created here.
        /// </summary>
        internal TalmevelOutputPlugin(IProtocolContext protocolContext, IProcess process, IInternetChecker internetChecker, IShareDialogFactory shareDialogFactory)
        {
            _shareDialogFactory = shareDialogFactory ?? throw new ArgumentNullException(nameof(shareDialogFactory));
            _preferencesManager = new PreferencesManager<TalmevelPreferences>(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PreferencesConstants.PreferencesFileName));

            var httpWebRequestFactory = new HttpWebRequestFactory();
            var streamReaderFactory = new StreamReaderFactory();
            var webExceptionChecker = new WebExceptionChecker();
            var fileInfoFactory = new FileInfoFactory();
            var file = new FileWrapper();

            var authorizationManager = new AuthorizationManager(protocolContext, process, new PkceFactory(),
                new JwtSecurityTokenHandlerFactory(), httpWebRequestFactory, streamReaderFactory, new AuthorizationWebInfoSerializer(),
                _preferencesManager.Preferences.AuthorizationCache, webExceptionChecker, internetChecker,
                _preferencesManager.Preferences.PlatformDomain);
            var folderManager = new FolderManager(authorizationManager, httpWebRequestFactory, webExceptionChecker, internetChecker,
                streamReaderFactory, new PersonalFolderSerializer());
            var sessionUploadManager = new SessionUploadManager(authorizationManager, httpWebRequestFactory, new StreamWriterFactory(),
                streamReaderFactory, new SessionInfoSerializer(), webExceptionChecker, internetChecker, folderManager);
            _sessionUploadRunner = new SessionUploadRunner(new ManifestInfoFactory(file), new ManifestWriter(new XmlWriterFactory()),
                sessionUploadManager, authorizationManager, new AmazonS3UploaderFactory(new AmazonS3ClientFactory(), fileInfoFactory, internetChecker),
                new TotalProgressListenerFactory(), fileInfoFactory, file, process, new TaskWrapper());

            AuthorizationManager = authorizationManager;
            AuthorizationManager.UserSignedIn += (sender, e) => _preferencesManager.Write();
            AuthorizationManager.UserSignedOut += (sender, e) => _preferencesManager.Write();
            AuthorizationManager.LoadCachedTokens();
        }

        /// <summary>
        /// The user's sign-in, whose LaunchWebSignIn and SignOut the host's sign-in controls call.
        /// </summary>
        public IAuthorizationManager AuthorizationManager { get; }

        /// <summary>
        /// Uploads the host's output files as a new session, after the user accepted the share dialog.
        /// </summary>
        public async Task<OutputResultInfo> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener outputListener, CancellationToken cancellationToken)
        {
            AuthorizationManager.RefreshAccessToken();
            if (!AuthorizationManager.IsSignedIn)
            {
                return new OutputResultInfo { Result = OutputResult.UploadError, Message = Resources.IDS_NotSignedIn };
            }

            var shareDialog = _shareDialogFactory.CreateShareDialog(UtilityMethods.GetUploadFileName(files.First().FilePath));
            if (shareDialog.ShowDialog() != true)
            {
                return new OutputResultInfo { Result = OutputResult.CanceledByUser, Message = Resources.IDS_UploadCancelledMessage };
            }

            _sessionUploadRunner.OutputTitle = shareDialog.OutputTitle;
            _sessionUploadRunner.OutputDescription = shareDialog.OutputDescription;
            _sessionUploadRunner.IncludeCaptions = shareDialog.IncludeCaptions;
            try
            {
                return await _sessionUploadRunner.RunSessionUploadAsync(files, outputListener, cancellationToken).ConfigureAwait(false);
            }
            catch (TalmevelAuthExpiredException)
            {
                AuthorizationManager.SignOut();
                return new OutputResultInfo { Result = OutputResult.UploadError, Message = Resources.IDS_AuthorizationError };
            }
        }
    }
}
