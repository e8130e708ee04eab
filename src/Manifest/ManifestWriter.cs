/*
 * Writes a ManifestInfo as an indented XML session document through an IXmlWriter. The output is a
 * session root in its own namespace with xsi and xsd prefixes, then the title, description, date
 * and thumbnail time, then a videos list. Each video holds a start time, a file, a type and
 * optional transcripts. Validation runs before the writer is created, so bad input throws before
 * any file is opened. Once the writer exists it is closed in a finally block, even when a write
 * fails.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Talmevel.Xml;

namespace Talmevel.Manifest
{
    public class ManifestWriter : IManifestWriter
    {
        private readonly IXmlWriterFactory _xmlWriterFactory;

        public ManifestWriter(IXmlWriterFactory xmlWriterFactory)
        {
            _xmlWriterFactory = xmlWriterFactory ?? throw new ArgumentNullException(nameof(xmlWriterFactory));
        }

        public async Task WriteManifestAsync(ManifestInfo manifestInfo)
        {
            ValidateManifestInfo(manifestInfo);

            // Async must be true, because XmlWriter throws InvalidOperationException from its
            // ...Async methods otherwise.
            var writerSettings = new XmlWriterSettings
            {
                Async = true,
                Indent = true,
                IndentChars = ManifestConstants.IndentChars,
            };
            var xmlWriter = _xmlWriterFactory.CreateXmlWriter(manifestInfo.ManifestFilePath, writerSettings);

            try
            {
                await xmlWriter.WriteStartDocumentAsync();
                await WriteSessionAsync(xmlWriter, manifestInfo);
                await xmlWriter.WriteEndDocumentAsync();
                // Flushing before Close pushes the buffered output to the file.
                await xmlWriter.FlushAsync();
            }
            finally
            {
                xmlWriter.Close();
            }
        }

        /// <summary>
        /// Throws ArgumentException for a null info, a null media list, a blank path or any media
        /// entry with a blank file name. Title, description and transcript names are not checked,
        /// and an empty media list passes.
        /// </summary>
        private void ValidateManifestInfo(ManifestInfo manifestInfo)
        {
            if (manifestInfo == null)
            {
                throw new ArgumentException("manifest info is null");
            }

            if (manifestInfo.MediaInfos == null)
            {
                throw new ArgumentException("media info list is null");
            }

            if (string.IsNullOrWhiteSpace(manifestInfo.ManifestFilePath))
            {
                throw new ArgumentException("manifest file path is null or empty");
            }

            foreach (var mediaInfo in manifestInfo.MediaInfos)
            {
                if (string.IsNullOrWhiteSpace(mediaInfo.FileName))
                {
                    throw new ArgumentException("media info contains empty file name");
                }
            }
        }

        private async Task WriteSessionAsync(IXmlWriter xmlWriter, ManifestInfo manifestInfo)
        {
            // With no prefix, the session namespace becomes the root element's default namespace.
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.SessionTag, ManifestConstants.SessionNamespace);

            // Writing attributes with the 'xmlns' prefix declares the xsi and xsd prefixes on the
            // root element.
            await xmlWriter.WriteAttributeStringAsync("xmlns", "xsi", null, ManifestConstants.SessionSchemaInstanceNamespace);
            await xmlWriter.WriteAttributeStringAsync("xmlns", "xsd", null, ManifestConstants.SessionSchemaNamespace);

            await WriteSessionMetadataAsync(xmlWriter, manifestInfo);

            // An empty media list leaves out the videos element entirely rather than writing an
            // empty one.
            if (manifestInfo.MediaInfos.Any())
            {
                await WriteVideosAsync(xmlWriter, manifestInfo);
            }
            
            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteSessionMetadataAsync(IXmlWriter xmlWriter, ManifestInfo manifestInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.TitleTag, null);
            xmlWriter.WriteValue(manifestInfo.Title);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.DescriptionTag, null);
            xmlWriter.WriteValue(manifestInfo.Description);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.DateTag, null);
            // The DateTime overload writes the value in XML Schema dateTime form.
            xmlWriter.WriteValue(manifestInfo.Date);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.ThumbnailTimeTag, null);
            // Only whole seconds are written: the int cast truncates, so 12.9 s becomes 12. The
            // invariant culture keeps the digits stable across locales.
            xmlWriter.WriteValue(string.Format(CultureInfo.InvariantCulture, ManifestConstants.TimeInSecondsFormatter, (int)manifestInfo.ThumbnailTime.TotalSeconds));
            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteVideosAsync(IXmlWriter xmlWriter, ManifestInfo manifestInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.VideosTag, null);

            // Each MediaInfo becomes one video element, in the list's order.
            foreach (var mediaInfo in manifestInfo.MediaInfos)
            {
                await xmlWriter.WriteStartElementAsync(null, ManifestConstants.VideoTag, null);
                await WriteMediaMetadataAsync(xmlWriter, mediaInfo);
                await xmlWriter.WriteEndElementAsync();
            }

            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteMediaMetadataAsync(IXmlWriter xmlWriter, MediaInfo mediaInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.StartTag, null);
            // The start time uses the same truncated whole-second form as the thumbnail time.
            xmlWriter.WriteValue(string.Format(CultureInfo.InvariantCulture, ManifestConstants.TimeInSecondsFormatter, (int)mediaInfo.StartTime.TotalSeconds));
            await xmlWriter.WriteEndElementAsync();
            
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.FileTag, null);
            xmlWriter.WriteValue(mediaInfo.FileName);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.TypeTag, null);
            // An unmapped MediaType converts to null, and that null is passed to WriteValue
            // unchanged.
            xmlWriter.WriteValue(MediaTypeToStringConverter.GetStringForMediaType(mediaInfo.MediaType));
            await xmlWriter.WriteEndElementAsync();
            
            // A null or empty transcript list leaves out the transcripts element.
            if (mediaInfo.TranscriptFileNames != null && mediaInfo.TranscriptFileNames.Any())
            {
                await WriteTranscriptsAsync(xmlWriter, mediaInfo);
            }
        }

        /// <summary>
        /// Each transcript name is wrapped as transcript/file, using the same file tag as the media
        /// entry.
        /// </summary>
        private static async Task WriteTranscriptsAsync(IXmlWriter xmlWriter, MediaInfo mediaInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, ManifestConstants.TranscriptsTag, null);

            foreach (var transcriptFileName in mediaInfo.TranscriptFileNames)
            {
                await xmlWriter.WriteStartElementAsync(null, ManifestConstants.TranscriptTag, null);

                await xmlWriter.WriteStartElementAsync(null, ManifestConstants.FileTag, null);
                xmlWriter.WriteValue(transcriptFileName);
                await xmlWriter.WriteEndElementAsync();

                await xmlWriter.WriteEndElementAsync();
            }

            await xmlWriter.WriteEndElementAsync();
        }
    }
}
