using System;

namespace Talmevel.Authorization
{
    /// <summary>
    /// Object responsible for managing user session.
    /// </summary>
    public interface IAuthorizationManager
    {
        /// <summary>
        /// Whether the user is currently signed in or not.
        /// </summary>
        bool IsSignedIn { get; }

        /// <summary>
        /// The user's AccessToken.
        /// </summary>
        string AccessToken { get; }

        /// <summary>
        /// The user's RefreshToken.
        /// </summary>
        string RefreshToken { get; }

        /// <summary>
        /// The user's username.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// The user's id.
        /// </summary>
        Guid UserId { get; }

        /// <summary>
        /// The domain for the site the user is signed in to.
        /// </summary>
        string Domain { get; }

        /// <summary>
        /// Event fired when the user logs in.
        /// </summary>
        event EventHandler UserSignedIn;

        /// <summary>
        /// Event fired when the user logs out.
        /// </summary>
        event EventHandler UserSignedOut;

        /// <summary>
        /// Loads the cached authorization plugin tokens.
        /// </summary>
        void LoadCachedTokens();

        /// <summary>
        /// Refreshes the user's AccessToken.
        /// </summary>
        void RefreshAccessToken();

        /// <summary>
        /// Launches the web sign in process (useful, for example, when the user clicks on the "Settings" tab of the panel).
        /// </summary>
        void LaunchWebSignIn();

        /// <summary>
        /// Signs out the user and fires the UserSignedOut event.
        /// </summary>
        void SignOut();
    }
}
