namespace Talmevel.Manifest
{
    /// <summary>
    /// The three supported types of media in Talmevel.
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// Names match the manifest Type strings, and the numeric values follow declaration order.
        /// </summary>
        Primary,
        Secondary,
        Audio,
    }
}
