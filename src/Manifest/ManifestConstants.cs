namespace Talmevel.Manifest
{
    /// <summary>
    /// Element names, namespaces and type values here define the manifest XML that is written, so
    /// renaming any of them changes the file's format.
    /// </summary>
    public static class ManifestConstants
    {
        /// <summary>
        /// Uses two spaces as indentation instead of default tab
        /// </summary>
        public const string IndentChars = "  ";

        /// <summary>
        /// Format specifier for how the xml will format time, for example PT123.456S 
        /// </summary>
        public const string TimeInSecondsFormatter = "PT{0}S";

        public const string CaptionFileExtension = ".srt";

        // XML node names for Session Manifest
        public const string SessionTag = "Session";
        public const string TitleTag = "Title";
        public const string DescriptionTag = "Description";
        public const string DateTag = "Date";
        public const string ThumbnailTimeTag = "ThumbnailTime";
        public const string VideosTag = "Videos";
        public const string VideoTag = "Video";
        public const string TranscriptsTag = "Transcripts";
        public const string TranscriptTag = "Transcript";
        public const string StartTag = "Start";
        public const string FileTag = "File";
        public const string TypeTag = "Type";

        /// <summary>
        /// XML Namespace
        /// </summary>
        public const string SessionNamespace = "http://tempuri.org/UniversalCaptureSpecification/v1";

        // Urls for XML schema
        public const string SessionSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// Both schema URIs are fixed W3C names and must stay exact, because XML namespaces are
        /// matched by their full string.
        /// </summary>
        public const string SessionSchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// These strings are written as Type values in the manifest, so their spelling is part of
        /// the file format.
        /// </summary>
        public const string PrimaryTypeValue = "Primary";
        public const string SecondaryTypeValue = "Secondary";
        public const string AudioTypeValue = "Audio";
    }
}
