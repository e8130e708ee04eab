using System.Threading.Tasks;

namespace Talmevel.Manifest
{
    /// <summary>
    /// Interface defining XML writer for creating Session manifest XML.
    /// </summary>
    public interface IManifestWriter
    {
        /// <summary>
        /// Generates and saves the manifest XML to the path indicated in the <see cref="ManifestInfo"/>.
        /// </summary>
        /// <param name="manifestInfo">Object that contains the parameters for the manifest.</param>
        Task WriteManifestAsync(ManifestInfo manifestInfo);
    }
}
