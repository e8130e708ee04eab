/*
 * Turns the token endpoint's JSON text into an AuthorizationWebInfo with a new
 * JavaScriptSerializer per call. Keys missing from the JSON leave their properties null.
 */
using System.Web.Script.Serialization;

namespace Talmevel.Authorization
{
    public class AuthorizationWebInfoSerializer : IAuthorizationWebInfoSerializer
    {
        public AuthorizationWebInfo Deserialize(string authorizationWebInfoJson)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize<AuthorizationWebInfo>(authorizationWebInfoJson);
        }
    }
}
