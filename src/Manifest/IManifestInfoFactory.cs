using System.Collections.Generic;
using TechSmith.ExtensibilityFramework.Plugins;

namespace Talmevel.Manifest
{
    /// <summary>
    /// Factory for generating <see cref="ManifestInfo"/>.
    /// </summary>
    public interface IManifestInfoFactory
    {
        /// <summary>
        /// Generates a <see cref="ManifestInfo"/> so it can be serialized to XML.
        /// </summary>
        /// <param name="fileMetadataList">Files to include in the manifest.</param>
        /// <param name="manifestFilePath">The path the manifest will be saved to.</param>
        /// <param name="title">Title of the session.</param>
        /// <param name="description">Description of the session.</param>
        /// <param name="includeCaptions">Whether to include captions in the session or not.</param>
        /// <returns>A ManifestInfo object that contains all the information necessary for serialization to XML.</returns>
        ManifestInfo CreateManifestInfo(IEnumerable<FileMetadata> fileMetadataList, string manifestFilePath, string title, string description, bool includeCaptions);

        /// <summary>
        /// Provides a file name for the manifest file. Purely unique; doesn't contain any information about contents.
        /// </summary>
        /// <returns>The manifest file name.</returns>
        string GenerateManifestFileName();
    }
}
