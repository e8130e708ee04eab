/*
 * Builds a ManifestInfo from a list of exported media files. Each file becomes a primary MediaInfo
 * that starts at zero. When captions are requested, a caption file with the media's base name in
 * the same directory is attached if it exists on disk. Manifest file names are random GUIDs with
 * an .xml extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talmevel.FileSystem;
using TechSmith.ExtensibilityFramework.Plugins;

namespace Talmevel.Manifest
{
    public class ManifestInfoFactory : IManifestInfoFactory
    {
        private readonly IFile _file;

        public ManifestInfoFactory(IFile file)
        {
            _file = file ?? throw new ArgumentNullException(nameof(file));
        }

        public ManifestInfo CreateManifestInfo(IEnumerable<FileMetadata> fileMetadataList, string manifestFilePath, string title, string description, bool includeCaptions)
        {
            // Date is the local time at the moment of the call, and the thumbnail time is always
            // zero.
            return new ManifestInfo
            {
                ManifestFilePath = manifestFilePath,
                Title = title,
                Description = description,
                Date = DateTime.Now,
                ThumbnailTime = TimeSpan.FromSeconds(0),
                MediaInfos = CreateMediaInfos(fileMetadataList, includeCaptions)
            };
        }

        public string GenerateManifestFileName()
        {
            return $"{ Guid.NewGuid() }.xml";
        }

        /// <summary>
        /// The list is built eagerly, so the caption existence checks happen here rather than when
        /// the writer enumerates the entries.
        /// </summary>
        private List<MediaInfo> CreateMediaInfos(
            IEnumerable<FileMetadata> fileMetadataList, bool includeCaptions)
        {
            var mediaInfos = new List<MediaInfo>();

            foreach (var fileMetadata in fileMetadataList)
            {
                var mediaFilePath = fileMetadata.FilePath;
                var mediaInfo = new MediaInfo
                {
                    FileName = Path.GetFileName(mediaFilePath),
                    StartTime = TimeSpan.FromSeconds(0),
                    MediaType = MediaType.Primary,
                };
                if (includeCaptions)
                {
                    // Only the caption file name is stored, not its path. Example:
                    // 'C:\out\clip.mp4' checks for 'C:\out\clip' plus CaptionFileExtension.
                    var captionFileName = GetCaptionFileNameForMedia(mediaFilePath);
                    if (!string.IsNullOrWhiteSpace(captionFileName))
                    {
                        mediaInfo.TranscriptFileNames = new[] { captionFileName };
                    }
                }
                mediaInfos.Add(mediaInfo);
            }

            return mediaInfos;
        }

        private string GetCaptionFileNameForMedia(string mediaFilePath)
        {
            // For a bare file name such as 'clip.mp4' the directory is empty, so the check runs
            // against the current directory.
            var directoryPath = Path.GetDirectoryName(mediaFilePath);
            var captionFileName = Path.GetFileNameWithoutExtension(mediaFilePath) + ManifestConstants.CaptionFileExtension;
            var captionFilePath = Path.Combine(directoryPath, captionFileName);
            if (!_file.Exists(captionFilePath))
            {
                return null;
            }

            return captionFileName;
        }
    }
}
