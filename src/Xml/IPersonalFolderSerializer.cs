using System;

namespace Talmevel.Xml
{
    /// <summary>
    /// Interface for serializing and deserializing Personal Folder.
    /// </summary>
    public interface IPersonalFolderSerializer
    {
        /// <summary>
        /// Takes the raw XML text and returns only the personal folder id.
        /// </summary>
        Guid GetPersonalFolderIdFromXml(string personalFolderXml);
    }
}
