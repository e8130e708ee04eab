/*
 * Holds the access and refresh token pair that AuthorizationManager reads in LoadCachedTokens and
 * overwrites on sign-in, refresh and sign-out.
 */
namespace Talmevel.Authorization
{
    public class AuthorizationCache : IAuthorizationCache
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
