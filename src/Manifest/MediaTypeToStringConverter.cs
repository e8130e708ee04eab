/*
 * Maps each MediaType to the type string that ManifestWriter writes into a media entry.
 */
namespace Talmevel.Manifest
{
    public static class MediaTypeToStringConverter
    {
        public static string GetStringForMediaType(MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.Primary:
                    return ManifestConstants.PrimaryTypeValue;

                case MediaType.Secondary:
                    return ManifestConstants.SecondaryTypeValue;

                case MediaType.Audio:
                    return ManifestConstants.AudioTypeValue;

                // Any other value, such as a number cast to MediaType with no defined member,
                // yields null.
                default:
                    return null;
            }
        }
    }
}
