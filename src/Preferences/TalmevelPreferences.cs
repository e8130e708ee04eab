using Talmevel.Authorization;

namespace Talmevel.Preferences
{
    public class TalmevelPreferences
    {
        public AuthorizationCache AuthorizationCache { get; set; } = new AuthorizationCache();
    }
}
