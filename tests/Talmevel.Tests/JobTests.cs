using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using OutputUtils;
using Talmevel.Authorization;
using Talmevel.Preferences;
using Talmevel.Properties;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;
using Xunit;

namespace Talmevel.Tests
{
    /// <summary>
    /// The plug-in's jobs through its start, against the stand-in platform that the test command
    /// runs on https://localhost. These tests share the preferences file, so they run one after another.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The asserts read the tokens back from this file, so it has to be the same path the
        /// plug-in keeps its preferences in.
        /// </summary>
        private static readonly string PreferencesPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PreferencesConstants.PreferencesFileName);

        /// <summary>
        /// Has to be set when the tests run: StoredUploads passes it to Directory.GetDirectories,
        /// which throws ArgumentNullException for null.
        /// </summary>
        private static readonly string Storage = Environment.GetEnvironmentVariable("PLATFORM_STORAGE");

        private readonly ProtocolContext _protocolContext = new ProtocolContext();
        private readonly ShareDialogAnswers _shareDialog = new ShareDialogAnswers();
        private readonly OutputListener _outputListener = new OutputListener();
        private readonly Browser _browser;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test writes its outputs to its own
        /// folder, which Dispose removes.
        /// </summary>
        private readonly string _outputFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public JobTests()
        {
            // Deleting first keeps tokens from an earlier test out of this one (File.Delete does
            // nothing when the file is absent); the plug-in is then pointed at localhost.
            File.Delete(PreferencesPath);
            var preferences = new PreferencesManager<TalmevelPreferences>(PreferencesPath);
            preferences.Preferences.PlatformDomain = "localhost";
            preferences.Write();
            Directory.CreateDirectory(_outputFolder);
            // The browser shares _protocolContext, so the callback link from a sign-in reaches the
            // plug-ins that listen on that context.
            _browser = new Browser(_protocolContext);
        }

        public void Dispose()
        {
            Directory.Delete(_outputFolder, true);
        }

        [Fact]
        public void SignInKeepsTheTokensInThePreferences()
        {
            var plugin = StartPlugin();

            // The asserts follow at once, which works because Browser.Start fetches the page and
            // raises the callback synchronously before it returns.
            plugin.AuthorizationManager.LaunchWebSignIn();

            Assert.True(plugin.AuthorizationManager.IsSignedIn);
            Assert.Equal("Test User", plugin.AuthorizationManager.Username);
            var cache = ReadPreferences();
            Assert.Equal(plugin.AuthorizationManager.AccessToken, cache.AccessToken);
            Assert.Equal(plugin.AuthorizationManager.RefreshToken, cache.RefreshToken);
        }

        [Fact]
        public async Task UploadSendsTheManifestCaptionsAndOutputsAndReturnsTheViewerLink()
        {
            var plugin = SignedInPlugin();
            // 6 * 1024 * 1024 gives 6,291,456 random bytes, against 1000 for the second output.
            var first = WriteOutput("first.mp4", 6 * 1024 * 1024);
            var second = WriteOutput("second.mp4", 1000);
            // A caption file named after the first output; it is not passed to OutputAsync, yet
            // the loop below expects it to be uploaded with the outputs.
            File.WriteAllText(Path.Combine(_outputFolder, "first.srt"), "1\n00:00:00,000 --> 00:00:01,000\nHello\n");
            // Snapshot taken before the output and compared with Except afterwards, so folders
            // left by other tests don't count.
            var before = StoredUploads();

            var result = await plugin.OutputAsync(new[] { first, second }, _outputListener, CancellationToken.None);

            Assert.Equal(OutputResult.Success, result.Result);
            // The share link is the viewer page with the upload's id as a 36-character GUID.
            Assert.Matches("^https://localhost/Talmevel/Pages/Viewer.aspx\\?id=[0-9a-f-]{36}$", result.OutputLocation);
            Assert.Equal(result.OutputLocation, result.ClipboardData);
            // The dialog is offered the first output's file name without its extension.
            Assert.Equal("first", _shareDialog.SuggestedTitle);
            var stored = Assert.Single(StoredUploads().Except(before));
            foreach (var name in new[] { "first.mp4", "second.mp4", "first.srt" })
            {
                // Each local file must match its copy in the upload's storage folder byte for
                // byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(_outputFolder, name)), File.ReadAllBytes(Path.Combine(stored, name)));
            }

            // Exactly one XML manifest must reach the upload folder, and none may be left in the
            // output folder.
            var manifest = File.ReadAllText(Assert.Single(Directory.GetFiles(stored, "*.xml")));
            Assert.Contains("<Title>Quarterly review</Title>", manifest);
            // The "&" typed in the description must arrive escaped as "&amp;".
            Assert.Contains("<Description>Numbers &amp; plans</Description>", manifest);
            Assert.Empty(Directory.GetFiles(_outputFolder, "*.xml"));
            Assert.Equal(100, _outputListener.Percentages.Last());
        }

        [Fact]
        public async Task StartingAgainUploadsWithTheCachedTokens()
        {
            // The first plug-in only signs in and stores the tokens; the second one, with a
            // browser of its own, has to upload with those cached tokens, and an empty OpenedUrls
            // shows that it started no sign-in.
            SignedInPlugin();
            var browser = new Browser(_protocolContext);
            var plugin = new TalmevelOutputPlugin(_protocolContext, browser, new ConnectedInternetChecker(), _shareDialog);

            var result = await OutputClipAsync(plugin);

            Assert.Equal(OutputResult.Success, result.Result);
            Assert.Empty(browser.OpenedUrls);
        }

        [Fact]
        public async Task SignedOutOutputUploadsNothing()
        {
            var plugin = SignedInPlugin();
            // Signing out must clear both tokens from the preferences, and the output that follows
            // must stop before any upload is created.
            plugin.AuthorizationManager.SignOut();
            var before = StoredUploads();

            var result = await OutputClipAsync(plugin);

            Assert.True(string.IsNullOrEmpty(ReadPreferences().AccessToken));
            Assert.True(string.IsNullOrEmpty(ReadPreferences().RefreshToken));
            Assert.Equal(OutputResult.UploadError, result.Result);
            Assert.Equal(Resources.IDS_NotSignedIn, result.Message);
            Assert.Equal(before, StoredUploads());
        }

        [Fact]
        public async Task ShareDialogNotAcceptedUploadsNothing()
        {
            var plugin = SignedInPlugin();
            // A null answer from ShowDialog counts as not accepted and ends as CanceledByUser,
            // with nothing stored.
            _shareDialog.Accept = null;
            var before = StoredUploads();

            var result = await OutputClipAsync(plugin);

            Assert.Equal(OutputResult.CanceledByUser, result.Result);
            Assert.Equal(before, StoredUploads());
        }

        [Fact]
        public async Task CancelledUploadDeletesTheSessionUpload()
        {
            var plugin = SignedInPlugin();
            var before = StoredUploads();

            // The token is cancelled before the call; any session upload made on the way must
            // still be deleted, so storage ends as it began.
            var result = await OutputClipAsync(plugin, new CancellationToken(true));

            Assert.Equal(OutputResult.CanceledByUser, result.Result);
            Assert.Equal(Resources.IDS_UploadCancelledMessage, result.Message);
            Assert.Equal(before, StoredUploads());
        }

        [Fact]
        public async Task MissingOutputFileDeletesTheSessionUpload()
        {
            var plugin = SignedInPlugin();
            // The file is never written, although a size of 100 is given; the upload must fail
            // with IDS_FileNotFoundMessage and leave no folder behind.
            var missing = new FileMetadata { FilePath = Path.Combine(_outputFolder, "gone.mp4"), FileSize = 100 };
            var before = StoredUploads();

            var result = await plugin.OutputAsync(new[] { WriteOutput("clip.mp4", 100), missing }, _outputListener, CancellationToken.None);

            Assert.Equal(OutputResult.UploadError, result.Result);
            Assert.Equal(Resources.IDS_FileNotFoundMessage, result.Message);
            Assert.Equal(before, StoredUploads());
        }

        [Fact]
        public async Task RefusedRefreshSignsOut()
        {
            var first = SignedInPlugin();
            var second = StartPlugin();
            // The second plug-in starts from the tokens that the first stored; after the first one
            // refreshes, the second's output must end with IDS_NotSignedIn and sign it out, while
            // the first stays signed in.
            first.AuthorizationManager.RefreshAccessToken();

            var result = await OutputClipAsync(second);

            Assert.Equal(Resources.IDS_NotSignedIn, result.Message);
            Assert.False(second.AuthorizationManager.IsSignedIn);
            Assert.True(first.AuthorizationManager.IsSignedIn);
        }

        [Fact]
        public void CallbackWithAnotherSchemeOrPathIsIgnored()
        {
            var plugin = SignedInPlugin();
            var accessToken = plugin.AuthorizationManager.AccessToken;

            // These links differ from a sign-in callback only in their scheme, or only in their
            // path; neither may replace the access token.
            _protocolContext.Receive("othersscheme://output/talmevel/auth#code=abc&access_token=abc");
            _protocolContext.Receive("techsmithcamtasia://output/other/auth#code=abc&access_token=abc");

            Assert.True(plugin.AuthorizationManager.IsSignedIn);
            Assert.Equal(accessToken, plugin.AuthorizationManager.AccessToken);
        }

        [Fact]
        public void SignInTokenOfAHostOutsideThePlatformsDomainIsRefused()
        {
            // Deleting the file again after the constructor drops the localhost domain, so the
            // token from the localhost sign-in comes from a host outside the configured domain and
            // must be refused.
            File.Delete(PreferencesPath);
            var plugin = StartPlugin();

            Assert.Throws<TalmevelAuthorizationException>(() => plugin.AuthorizationManager.LaunchWebSignIn());
            Assert.False(plugin.AuthorizationManager.IsSignedIn);
        }

        [Fact]
        public void SignInWithAnUnknownSchemeIsRefused()
        {
            // With a scheme the plug-in does not accept, sign-in has to throw before the browser
            // is opened, so no URL is recorded.
            _protocolContext.ProtocolScheme = "otherscheme";

            Assert.Throws<TalmevelAuthorizationException>(() => StartPlugin().AuthorizationManager.LaunchWebSignIn());
            Assert.Empty(_browser.OpenedUrls);
        }

        [Fact]
        public void CodeThatThePlatformRefusesLeavesTheUserSignedOut()
        {
            var plugin = StartPlugin();
            // Adding "x" after "#code=" spoils the code, so "#code=abc" becomes "#code=xabc"; the
            // platform's refusal must come out as a WebException, and no refresh token may be
            // stored.
            _browser.Callback = link => link.Replace("#code=", "#code=x");

            Assert.Throws<WebException>(() => plugin.AuthorizationManager.LaunchWebSignIn());
            Assert.False(plugin.AuthorizationManager.IsSignedIn);
            Assert.Null(ReadPreferences().RefreshToken);
        }

        [Fact]
        public async Task UnreadableCachedTokenLeavesTheUserSignedOut()
        {
            var preferences = new PreferencesManager<TalmevelPreferences>(PreferencesPath);
            // A token that cannot be read, with a refresh token beside it; the plug-in must still
            // treat the user as signed out when it outputs.
            preferences.Preferences.AuthorizationCache.AccessToken = "not a token";
            preferences.Preferences.AuthorizationCache.RefreshToken = "refresh";
            preferences.Write();
            var plugin = StartPlugin();

            var result = await OutputClipAsync(plugin);

            Assert.Equal(Resources.IDS_NotSignedIn, result.Message);
        }

        private TalmevelOutputPlugin StartPlugin()
        {
            return new TalmevelOutputPlugin(_protocolContext, _browser, new ConnectedInternetChecker(), _shareDialog);
        }

        /// <summary>
        /// Returns a plug-in whose sign-in has finished and whose tokens are already written to the
        /// preferences file.
        /// </summary>
        private TalmevelOutputPlugin SignedInPlugin()
        {
            var plugin = StartPlugin();
            plugin.AuthorizationManager.LaunchWebSignIn();
            return plugin;
        }

        private Task<OutputResultInfo> OutputClipAsync(TalmevelOutputPlugin plugin, CancellationToken cancellationToken = default)
        {
            // Each call writes clip.mp4 again, with 100 new random bytes, in the test's output
            // folder.
            return plugin.OutputAsync(new[] { WriteOutput("clip.mp4", 100) }, _outputListener, cancellationToken);
        }

        private FileMetadata WriteOutput(string name, int size)
        {
            var bytes = new byte[size];
            new Random().NextBytes(bytes);
            var path = Path.Combine(_outputFolder, name);
            File.WriteAllBytes(path, bytes);
            return new FileMetadata { FilePath = path, FileSize = size };
        }

        private static AuthorizationCache ReadPreferences()
        {
            return new PreferencesManager<TalmevelPreferences>(PreferencesPath).Preferences.AuthorizationCache;
        }

        private static string[] StoredUploads()
        {
            // Sorted because GetDirectories promises no order, so two snapshots are equal under
            // Assert.Equal exactly when no folder was added or removed.
            return Directory.GetDirectories(Storage).OrderBy(d => d).ToArray();
        }
    }
}
