using System;
using System.Threading.Tasks;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// An interface for creating, updating, deleting and getting session uploads.
    /// </summary>
    public interface ISessionUploadManager
    {
        /// <summary>
        /// Sends request to create a SessionUpload.
        /// </summary>
        /// <returns>The SessionUploadInfo of the created SessionUpload.</returns>
        Task<SessionUploadInfo> CreateSessionUploadAsync();

        /// <summary>
        /// Gets SessionUploadInfo for the given SessionUploadId. 
        /// </summary>
        /// <param name="sessionUploadId">The Id of the SessionUpload you want SessionUploadInfo for.</param>
        /// <returns>The SessionUploadInfo for the given SessionUploadId.</returns>
        Task<SessionUploadInfo> GetSessionUploadInfoAsync(Guid sessionUploadId);

        /// <summary>
        /// Updates the SessionUpload with the given SessionUploadInfo.
        /// </summary>
        /// <param name="newSessionUploadInfo">The new SessionUploadInfo.</param>
        /// <returns>The updated SessionUploadInfo for the given SessionUploadId. </returns>
        Task<SessionUploadInfo> UpdateSessionUploadAsync(SessionUploadInfo newSessionUploadInfo);

        /// <summary>
        /// Sends a request to delete the given SessionUpload.
        /// </summary>
        /// <param name="sessionUploadId">The Id of the SessionUpload you want to delete.</param>
        Task DeleteSessionUploadAsync(Guid sessionUploadId);
    }
}
