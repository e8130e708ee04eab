using Talmevel.Authorization;

namespace Talmevel.Preferences
{
    public class TalmevelPreferences
    {
        /// <summary>
        /// Starts as an empty cache rather than null.
        /// </summary>
        public AuthorizationCache AuthorizationCache { get; set; } = new AuthorizationCache();

        /// <summary>
        /// The platform's domain: sign-in tokens are taken only from its hosts.
        /// </summary>
        public string PlatformDomain { get; set; } = AuthorizationConstants.PlatformDomain;
    }
}
