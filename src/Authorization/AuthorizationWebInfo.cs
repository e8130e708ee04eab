/*
 * Gives the shape of the token endpoint's JSON reply; the snake-case property names mirror the
 * JSON keys.
 */
using System.Runtime.Serialization;

namespace Talmevel.Authorization
{
    [DataContract]
    public class AuthorizationWebInfo
    {
        [DataMember]
        public string id_token { get; set; }

        [DataMember]
        public string access_token { get; set; }

        [DataMember]
        public string refresh_token { get; set; }
    }
}
