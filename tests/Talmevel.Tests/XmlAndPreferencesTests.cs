/*
 * Tests manifest XML writing, reading a folder id from a SOAP reply, saving and reloading
 * preferences, and the title validators. xUnit makes a new instance for each test, so each test
 * gets its own temporary folder, made in the constructor and deleted in Dispose. The manifest and
 * preferences tests write real files there and read them back with new readers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using OutputUtils;
using Talmevel.FileSystem;
using Talmevel.Manifest;
using Talmevel.Preferences;
using Talmevel.UI;
using Talmevel.Xml;
using TechSmith.ExtensibilityFramework.Plugins;
using Xunit;

namespace Talmevel.Tests
{
    public class XmlAndPreferencesTests : IDisposable
    {
        /// <summary>
        /// Format string for a SOAP reply; {0} takes the Id element, and the prefix "a" is bound to
        /// the data contract namespace that an accepted Id must use.
        /// </summary>
        internal const string SoapReplyFormat =
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
            "<GetPersonalFolderForUserResponse xmlns=\"http://tempuri.org/\"><GetPersonalFolderForUserResult " +
            "xmlns:a=\"http://schemas.datacontract.org/2004/07/Talmevel.Server.Services.PublicAPI.V46.Soap\">{0}" +
            "</GetPersonalFolderForUserResult></GetPersonalFolderForUserResponse></s:Body></s:Envelope>";

        /// <summary>
        /// A new GUID folder under the temp path keeps parallel or repeated runs apart.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public XmlAndPreferencesTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Recursive delete removes the manifest, subtitle and preference files the tests leave
            // behind.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task ManifestListsTheSessionAndItsVideosWithCaptionsOnlyWhereTheyExist()
        {
            var first = Path.Combine(_folder, "first.mp4");
            var second = Path.Combine(_folder, "second.mp4");
            // Only the first video gets a subtitle file with the same base name, so only its Video
            // element should hold Transcripts.
            File.WriteAllText(Path.Combine(_folder, "first.srt"), "1");
            var files = new[] { new FileMetadata { FilePath = first }, new FileMetadata { FilePath = second } };
            var manifestPath = Path.Combine(_folder, "manifest.xml");
            // The title holds '<' so that reading the saved file back shows it was escaped and
            // round-trips as plain text.
            var info = new ManifestInfoFactory(new FileWrapper()).CreateManifestInfo(files, manifestPath, "My <title>", "About it", true);

            await new ManifestWriter(new XmlWriterFactory()).WriteManifestAsync(info);

            XNamespace ns = "http://tempuri.org/UniversalCaptureSpecification/v1";
            var session = XDocument.Load(manifestPath).Root;
            Assert.Equal(ns + "Session", session.Name);
            Assert.Equal("http://www.w3.org/2001/XMLSchema-instance", session.Attribute(XNamespace.Xmlns + "xsi").Value);
            Assert.Equal(new[] { "Title", "Description", "Date", "ThumbnailTime", "Videos" }, session.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("My <title>", session.Element(ns + "Title").Value);
            // PT0S is a zero-length XML Schema duration.
            Assert.Equal("PT0S", session.Element(ns + "ThumbnailTime").Value);
            var videos = session.Element(ns + "Videos").Elements(ns + "Video").ToList();
            Assert.Equal(new[] { "first.mp4", "second.mp4" }, videos.Select(v => v.Element(ns + "File").Value));
            Assert.Equal(new[] { "Start", "File", "Type", "Transcripts" }, videos[0].Elements().Select(e => e.Name.LocalName));
            Assert.Equal("Primary", videos[0].Element(ns + "Type").Value);
            Assert.Equal("first.srt", videos[0].Element(ns + "Transcripts").Element(ns + "Transcript").Element(ns + "File").Value);
            Assert.Null(videos[1].Element(ns + "Transcripts"));
        }

        [Fact]
        public void PersonalFolderIdIsReadFromTheSoapReply()
        {
            var folderId = Guid.NewGuid();
            var serializer = new PersonalFolderSerializer();

            Assert.Equal(folderId, serializer.GetPersonalFolderIdFromXml(string.Format(SoapReplyFormat, $"<a:Id>{folderId}</a:Id>")));
            // An unprefixed Id takes the default namespace from the response element, not the data
            // contract namespace, so it is not found and the result is Guid.Empty.
            Assert.Equal(Guid.Empty, serializer.GetPersonalFolderIdFromXml(string.Format(SoapReplyFormat, $"<Id>{folderId}</Id>")));
        }

        [Fact]
        public void PreferencesAreWrittenAndReadBackByANewManager()
        {
            // The "sub" folder does not exist yet, so Write must create it before it can succeed.
            var path = Path.Combine(_folder, "sub", PreferencesConstants.PreferencesFileName);
            var manager = new PreferencesManager<TalmevelPreferences>(path);
            Assert.Null(manager.Preferences.AuthorizationCache.AccessToken);

            manager.Preferences.AuthorizationCache.AccessToken = "access";
            manager.Preferences.AuthorizationCache.RefreshToken = "refresh";
            Assert.True(manager.Write());

            var cache = new PreferencesManager<TalmevelPreferences>(path).Preferences.AuthorizationCache;
            Assert.Equal("access", cache.AccessToken);
            Assert.Equal("refresh", cache.RefreshToken);
        }

        [Fact]
        public void PreferencesThatCannotBeWrittenAnswerFalse()
        {
            // The path is an existing directory, so the file cannot be written there and Write
            // must return false instead of throwing.
            var manager = new PreferencesManager<TalmevelPreferences>(_folder);

            Assert.False(manager.Write());
        }

        /// <summary>
        /// Whitespace alone fails the required check. Bare '&lt;' and '&gt;' around spaces do not
        /// count as tags, but an element pair or a comment does.
        /// </summary>
        [Theory]
        [InlineData("A title", true, true)]
        [InlineData("   ", false, true)]
        [InlineData("a < b and c > d", true, true)]
        [InlineData("a <b>bold</b> title", true, false)]
        [InlineData("<!-- note -->", true, false)]
        public void TitleValidatorsRequireTextWithoutHtmlTags(string text, bool required, bool withoutTags)
        {
            Assert.Equal(required, new RequiredTextValidator(() => text).IsValid());
            Assert.Equal(withoutTags, new HtmlTagsTextValidator(() => text).IsValid());
        }
    }
}
