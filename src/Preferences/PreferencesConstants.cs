namespace Talmevel.Preferences
{
    /// <summary>
    /// Changing the file name leaves tokens saved earlier behind in the old file.
    /// </summary>
    public static class PreferencesConstants
    {
        /// <summary>
        /// The name of the file used for storing tokens.
        /// </summary>
        public const string PreferencesFileName = "TalmevelPreferences.xml";
    }
}
