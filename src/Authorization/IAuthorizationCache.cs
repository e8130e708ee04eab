namespace Talmevel.Authorization
{
    /// <summary>
    /// Storage for the user's authorization tokens.
    /// </summary>
    public interface IAuthorizationCache
    {
        /// <summary>
        /// Gets or sets the cached AccessToken.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the cached RefreshToken.
        /// </summary>
        string RefreshToken { get; set; }
    }
}
