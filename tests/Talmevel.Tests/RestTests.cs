/*
 * Tests the REST clients one request at a time. FakeHttp serves as both the request factory and
 * the WebException checker, LostConnection as the connection and SignedInUser as the tokens. Each
 * test queues its replies before the call, so their order must match the order in which the client
 * creates requests, and the recorded requests are then checked for URL, method, headers, cookies
 * and body. SessionUploadManager and FolderManager build new clients over these fakes, and the
 * last test runs SessionUploadRunner with ProcessingThatNeverEnds, which cancels at the first
 * wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Amazon.S3.Model;
using Talmevel.AmazonS3;
using Talmevel.FileSystem;
using Talmevel.Manifest;
using Talmevel.Rest;
using Talmevel.SessionUpload;
using Talmevel.Xml;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;
using Xunit;

namespace Talmevel.Tests
{
    public class RestTests
    {
        /// <summary>
        /// A session upload that has no session yet (SessionId null, State 0); the retry test
        /// expects this ID back.
        /// </summary>
        private const string SessionUploadJson = "{\"ID\":\"5b2d8c1e-8f0e-4a43-9e1c-2f4a4e3c1a10\",\"SessionId\":null,\"State\":0}";

        private readonly FakeHttp _http = new FakeHttp();
        private readonly LostConnection _connection = new LostConnection();
        private readonly SignedInUser _user = new SignedInUser();

        [Fact]
        public async Task CreateAnsweredWithAnotherStatusThanCreatedIsAnError()
        {
            // Create must answer 201 Created; a 200 carrying a valid body must still be rejected.
            _http.Reply(HttpStatusCode.OK, SessionUploadJson);

            await Assert.ThrowsAsync<TalmevelRestException>(() => SessionUploadManager().CreateSessionUploadAsync());
        }

        [Fact]
        public async Task EmptyReplyIsAnError()
        {
            // An empty 200 body must raise TalmevelRestException rather than give an empty object.
            _http.Reply(HttpStatusCode.OK, string.Empty);

            await Assert.ThrowsAsync<TalmevelRestException>(() => SessionUploadManager().GetSessionUploadInfoAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task UnauthorizedReplyMeansTheSignInExpired()
        {
            // FakeHttp reads the message "401" as unauthorized, which the client must turn into
            // TalmevelAuthExpiredException.
            _http.Fail("401");

            await Assert.ThrowsAsync<TalmevelAuthExpiredException>(() => SessionUploadManager().GetSessionUploadInfoAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task RequestIsSentAgainWhenTheConnectionComesBack()
        {
            _connection.Reconnects = true;
            // The first request throws "lost", which no status check recognizes; with Reconnects
            // true the client sends it again, so exactly two requests are recorded and the second
            // is the one inspected.
            _http.Fail().Reply(HttpStatusCode.OK, SessionUploadJson);
            var update = new SessionUploadInfo { ID = Guid.NewGuid(), State = SessionUploadStatus.UploadComplete };

            var info = await SessionUploadManager().UpdateSessionUploadAsync(update);

            Assert.Equal(new Guid("5b2d8c1e-8f0e-4a43-9e1c-2f4a4e3c1a10"), info.ID);
            Assert.Equal(2, _http.Requests.Count);
            // Built from SignedInUser's domain "platform.test" and the upload's ID.
            Assert.Equal("https://platform.test/Talmevel/PublicAPI/REST/sessionUpload/" + update.ID, _http.Requests[1].Uri.AbsoluteUri);
            Assert.Equal("PUT", _http.Requests[1].Method);
            Assert.Equal("Bearer access", _http.Requests[1].Headers["Authorization"]);
            // SessionUploadStatus.UploadComplete must go out as 1 in the JSON body.
            Assert.Contains("\"State\":1", Encoding.UTF8.GetString(_http.Requests[1].Body.ToArray()));
        }

        [Fact]
        public async Task LostConnectionThatDoesNotComeBackCancels()
        {
            // Reconnects stays false, so after the lost connection the client has to give up with
            // OperationCanceledException.
            _http.Fail();

            await Assert.ThrowsAsync<OperationCanceledException>(() => SessionUploadManager().GetSessionUploadInfoAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task FailedDeleteIsPassedOver()
        {
            // A 404 on delete must not throw; the test passes simply by finishing.
            _http.Fail("404");

            await SessionUploadManager().DeleteSessionUploadAsync(Guid.NewGuid());
        }

        [Fact]
        public async Task PersonalFolderIsAskedForWithTheAuthorizationCookieAmongOthers()
        {
            var folderId = Guid.NewGuid();
            // One Set-Cookie string holds three cookies, among them an empty .ASPXAUTH; only the
            // non-empty one, "XYZ", may go with the SOAP request, whose reply puts folderId in an
            // a:Id element.
            _http.Reply(HttpStatusCode.OK, string.Empty, "a=1; path=/, .ASPXAUTH=; path=/, .ASPXAUTH=XYZ; path=/")
                .Reply(HttpStatusCode.OK, string.Format(XmlAndPreferencesTests.SoapReplyFormat, $"<a:Id>{folderId}</a:Id>"));
            var folderManager = FolderManager();

            await folderManager.LoadPersonalFolderIdAsync();

            Assert.Equal(folderId, folderManager.PersonalFolderId);
            var soapRequest = _http.Requests[1];
            // A single cookie: neither "a" nor the empty .ASPXAUTH may be passed on.
            Assert.Equal("XYZ", Assert.Single(soapRequest.Cookies).Value);
            Assert.Contains($"<userId>{_user.UserId}</userId>", Encoding.UTF8.GetString(soapRequest.Body.ToArray()));
        }

        [Fact]
        public async Task LoginWithoutTheAuthorizationCookieIsAnError()
        {
            // With no .ASPXAUTH cookie the client must fail after the login request, without
            // sending the SOAP request.
            _http.Reply(HttpStatusCode.OK, string.Empty, "a=1; path=/");

            await Assert.ThrowsAsync<TalmevelRestException>(() => FolderManager().LoadPersonalFolderIdAsync());
            Assert.Single(_http.Requests);
        }

        [Fact]
        public async Task CancelWhileTheSessionIsAwaitedDeletesTheUpload()
        {
            var output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp4");
            File.WriteAllBytes(output, new byte[10]);
            // A 201 for the create, then 200s for the requests that follow; the test asks only
            // that the last request sent is a DELETE.
            _http.Reply(HttpStatusCode.Created, SessionUploadJson).Reply(HttpStatusCode.OK, SessionUploadJson)
                .Reply(HttpStatusCode.OK, SessionUploadJson).Reply(HttpStatusCode.OK, SessionUploadJson);
            // One object is the uploader factory, the uploader and the ITask, so the runner's wait
            // is its Delay, which cancels the token passed to the run.
            var processing = new ProcessingThatNeverEnds();
            var runner = new SessionUploadRunner(new ManifestInfoFactory(new FileWrapper()), new ManifestWriter(new XmlWriterFactory()),
                SessionUploadManager(), _user, processing, new TotalProgressListenerFactory(), new FileInfoFactory(), new FileWrapper(),
                new Browser(new ProtocolContext()), processing) { OutputTitle = "title", OutputDescription = "description" };

            var result = await runner.RunSessionUploadAsync(new[] { new FileMetadata { FilePath = output, FileSize = 10 } },
                new OutputListener(), processing.Cancellation.Token);

            // Removed before the asserts so that the file goes even when one of them fails.
            File.Delete(output);
            Assert.Equal(OutputResult.CanceledByUser, result.Result);
            Assert.Equal("DELETE", _http.Requests.Last().Method);
        }

        private SessionUploadManager SessionUploadManager()
        {
            // _http is passed twice, as request factory and as WebException checker;
            // PersonalFolder supplies a folder id without any request.
            return new SessionUploadManager(_user, _http, new StreamWriterFactory(), new StreamReaderFactory(),
                new SessionInfoSerializer(), _http, _connection, new PersonalFolder());
        }

        private FolderManager FolderManager()
        {
            // _http serves as the request factory, the cookie-reading source and the WebException
            // checker alike.
            return new FolderManager(_user, _http, _http, _connection, new StreamReaderFactory(), new PersonalFolderSerializer());
        }

        /// <summary>
        /// Uploads nothing, and the user cancels while the platform has not yet made the session.
        /// </summary>
        private class ProcessingThatNeverEnds : IAmazonS3UploaderFactory, IAmazonS3Uploader, ITask
        {
            /// <summary>
            /// Its Token is passed to RunSessionUploadAsync, so Cancel in Delay cancels that run.
            /// </summary>
            public CancellationTokenSource Cancellation { get; } = new CancellationTokenSource();

            /// <summary>
            /// Ignores every argument and returns itself as the uploader.
            /// </summary>
            public IAmazonS3Uploader CreateAmazonS3Uploader(ITotalProgressListener totalProgressListener, CancellationToken cancellationToken,
                string filePath, string uploadTarget) => this;

            /// <summary>
            /// Completes at once with an empty response, so no file content is sent.
            /// </summary>
            public Task<CompleteMultipartUploadResponse> UploadFileAsync() => Task.FromResult(new CompleteMultipartUploadResponse());

            public Task Delay(TimeSpan timeout)
            {
                // Cancels instead of waiting, so the runner sees the cancellation while the
                // session is still null.
                Cancellation.Cancel();
                return Task.CompletedTask;
            }
        }

        private class PersonalFolder : IFolderManager
        {
            /// <summary>
            /// Fixed for each instance, and LoadPersonalFolderIdAsync sends nothing, so no reply
            /// has to be queued for it.
            /// </summary>
            public Guid PersonalFolderId { get; } = Guid.NewGuid();

            public Task LoadPersonalFolderIdAsync() => Task.CompletedTask;
        }
    }
}
