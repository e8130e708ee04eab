/*
 * Describes one media entry of a manifest: the file name written to the XML, optional transcript
 * names, its role and its start offset.
 */
using System;
using System.Collections.Generic;

namespace Talmevel.Manifest
{ 
    public class MediaInfo
    {
        public string FileName { get; set; }
        public IEnumerable<string> TranscriptFileNames { get; set; }
        public MediaType MediaType { get; set; }
        public TimeSpan StartTime { get; set; }
    }
}
