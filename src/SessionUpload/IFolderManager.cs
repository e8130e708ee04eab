using System;
using System.Threading.Tasks;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// A service for getting information about a user's folders.
    /// </summary>
    public interface IFolderManager
    {
        /// <summary>
        /// Gets the folder id of the user's personal folder
        /// </summary>
        Guid PersonalFolderId { get; }

        /// <summary>
        /// Gets the personal folder ID for this user and saves it for future access.
        /// </summary>
        Task LoadPersonalFolderIdAsync();
    }
}
