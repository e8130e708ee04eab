/*
 * Carries everything ManifestWriter puts into one manifest XML file: the target path, the session
 * metadata and one entry per media file.
 */
using System;
using System.Collections.Generic;

namespace Talmevel.Manifest
{
    public class ManifestInfo
    {
        public string ManifestFilePath { get; set; }
        public IEnumerable<MediaInfo> MediaInfos { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan ThumbnailTime { get; set; }
    }
}
