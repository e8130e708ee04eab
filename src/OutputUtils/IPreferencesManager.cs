namespace OutputUtils
{
    /// <summary>
    /// Generic interface for producing preference classes from a store.
    /// </summary>
    /// <typeparam name="T">The type of preference to produce.</typeparam>
    public interface IPreferencesManager<out T> where T : class, new()
    {
        /// <summary>
        /// Lazy-loaded preferences from the global store (user config).
        /// </summary>
        T Preferences { get; }

        /// <summary>
        /// Writes the global preferences out to persistent storage.
        /// </summary>
        /// <returns>true for success, false for failure</returns>
        bool Write();

        /// <summary>
        /// Resets the stored values in the <see cref="T"/>.
        /// </summary>
        void ResetPreferences();
    }
}
