namespace Talmevel.SessionUpload
{
    /// <summary>
    /// An interface for serializing and deserializing SessionInfo to and from JSON.
    /// </summary>
    public interface ISessionInfoSerializer
    {
        /// <summary>
        /// Serializes a SessionInfo into JSON. 
        /// </summary>
        /// <param name="sessionUploadInfo">The SessionInfo that you want to serialize.</param>
        /// <returns>The JSON string.</returns>
        string Serialize(SessionUploadInfo sessionUploadInfo);

        /// <summary>
        /// Deserializes a JSON string into SessionInfo.
        /// </summary>
        /// <param name="sessionUploadJson">The JSON string you want deserialized.</param>
        /// <returns>A SessionInfo object.</returns>
        SessionUploadInfo Deserialize(string sessionUploadJson);
    }
}
