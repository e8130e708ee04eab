using System;
using System.IO;
using System.Xml.Serialization;

namespace OutputUtils
{
    /// <summary>
    /// Keeps preferences of type <typeparamref name="T"/> in an XML file.
    /// </summary>
    /// <typeparam name="T">The type of preference to produce.</typeparam>
    public class PreferencesManager<T> : IPreferencesManager<T> where T : class, new()
    {
        private readonly string _filePath;
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));
        private T _preferences;

        /// <param name="filePath">The preferences file; it need not exist yet.</param>
        public PreferencesManager(string filePath)
        {
            _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        /// <summary>
        /// Read from the file on first use; a missing file gives a new <typeparamref name="T"/>.
        /// </summary>
        public T Preferences => _preferences ?? (_preferences = Read());

        public bool Write()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath)));
                using (var stream = File.Create(_filePath))
                {
                    _serializer.Serialize(stream, Preferences);
                }

                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void ResetPreferences()
        {
            _preferences = new T();
        }

        private T Read()
        {
            if (!File.Exists(_filePath))
            {
                return new T();
            }

            using (var stream = File.OpenRead(_filePath))
            {
                return (T)_serializer.Deserialize(stream);
            }
        }
    }
}
