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

            var writerSettings = new XmlWriterSettings
            {
                Async = true,
                Indent = true,
                IndentChars = "  ",
            };
            var xmlWriter = _xmlWriterFactory.CreateXmlWriter(manifestInfo.ManifestFilePath, writerSettings);

            try
            {
                await xmlWriter.WriteStartDocumentAsync();
                await WriteSessionAsync(xmlWriter, manifestInfo);
                await xmlWriter.WriteEndDocumentAsync();
                await xmlWriter.FlushAsync();
            }
            finally
            {
                xmlWriter.Close();
            }
        }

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
            const string universalCaptureSpecificationVersion = "1";
            const string universalCaptureSpecificationNamespace =
                "http://tempuri.org/UniversalCaptureSpecification/v" + universalCaptureSpecificationVersion;
            
            await xmlWriter.WriteStartElementAsync(null, "Session", universalCaptureSpecificationNamespace);

            await xmlWriter.WriteAttributeStringAsync("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            await xmlWriter.WriteAttributeStringAsync("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");

            await WriteSessionMetadataAsync(xmlWriter, manifestInfo);

            if (manifestInfo.MediaInfos.Any())
            {
                await WriteVideosAsync(xmlWriter, manifestInfo);
            }
            
            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteSessionMetadataAsync(IXmlWriter xmlWriter, ManifestInfo manifestInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, "Title", null);
            xmlWriter.WriteValue(manifestInfo.Title);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, "Description", null);
            xmlWriter.WriteValue(manifestInfo.Description);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, "Date", null);
            xmlWriter.WriteValue(manifestInfo.Date);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, "ThumbnailTime", null);
            xmlWriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "PT{0}S", (int)manifestInfo.ThumbnailTime.TotalSeconds));
            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteVideosAsync(IXmlWriter xmlWriter, ManifestInfo manifestInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, "Videos", null);

            foreach (var mediaInfo in manifestInfo.MediaInfos)
            {
                await xmlWriter.WriteStartElementAsync(null, "Video", null);
                await WriteMediaMetadataAsync(xmlWriter, mediaInfo);
                await xmlWriter.WriteEndElementAsync();
            }

            await xmlWriter.WriteEndElementAsync();
        }

        private static async Task WriteMediaMetadataAsync(IXmlWriter xmlWriter, MediaInfo mediaInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, "Start", null);
            xmlWriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "PT{0}S", (int)mediaInfo.StartTime.TotalSeconds));
            await xmlWriter.WriteEndElementAsync();
            
            await xmlWriter.WriteStartElementAsync(null, "File", null);
            xmlWriter.WriteValue(mediaInfo.FileName);
            await xmlWriter.WriteEndElementAsync();

            await xmlWriter.WriteStartElementAsync(null, "Type", null);
            xmlWriter.WriteValue(MediaTypeToStringConverter.GetStringForMediaType(mediaInfo.MediaType));
            await xmlWriter.WriteEndElementAsync();
            
            if (mediaInfo.TranscriptFileNames != null && mediaInfo.TranscriptFileNames.Any())
            {
                await WriteTranscriptsAsync(xmlWriter, mediaInfo);
            }
        }

        private static async Task WriteTranscriptsAsync(IXmlWriter xmlWriter, MediaInfo mediaInfo)
        {
            await xmlWriter.WriteStartElementAsync(null, "Transcripts", null);

            foreach (var transcriptFileName in mediaInfo.TranscriptFileNames)
            {
                await xmlWriter.WriteStartElementAsync(null, "Transcript", null);

                await xmlWriter.WriteStartElementAsync(null, "File", null);
                xmlWriter.WriteValue(transcriptFileName);
                await xmlWriter.WriteEndElementAsync();

                await xmlWriter.WriteEndElementAsync();
            }

            await xmlWriter.WriteEndElementAsync();
        }
    }
}
