namespace Talmevel.Authorization
{
    /// <summary>
    /// Interface for serializing json info from the authorization website.
    /// </summary>
    public interface IAuthorizationWebInfoSerializer
    {
        /// <summary>
        /// Deserializes the JSON string into AuthorizationWebInfo.
        /// </summary>
        /// <param name="authorizationWebInfoJson">JSON we get from authorization website.</param>
        /// <returns>Deserialized AuthorizationWebInfo object</returns>
        AuthorizationWebInfo Deserialize(string authorizationWebInfoJson);
    }
}
