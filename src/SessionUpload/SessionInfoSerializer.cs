using System.Web.Script.Serialization;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// Uses JavaScriptSerializer, which ignores the DataContract attributes on SessionUploadInfo
    /// and works from public fields and properties by name.
    /// </summary>
    public class SessionInfoSerializer : ISessionInfoSerializer
    {
        public SessionUploadInfo Deserialize(string sessionUploadJson)
        {
            var jsSerializer = new JavaScriptSerializer();
            // Malformed JSON raises an exception that SessionUploadManager rewraps as
            // TalmevelRestException when it is an InvalidOperationException.
            return jsSerializer.Deserialize<SessionUploadInfo>(sessionUploadJson);
        }

        public string Serialize(SessionUploadInfo sessionUploadInfo)
        {
            var jsSerializer = new JavaScriptSerializer();
            return jsSerializer.Serialize(sessionUploadInfo);
        }
    }
}
