namespace Talmevel.Manifest
{
    public static class MediaTypeToStringConverter
    {
        public static string GetStringForMediaType(MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.Primary:
                    return "Primary";

                case MediaType.Secondary:
                    return "Secondary";

                case MediaType.Audio:
                    return "Audio";

                default:
                    return null;
            }
        }
    }
}
