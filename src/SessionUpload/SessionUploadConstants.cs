/*
 * Holds URL path suffixes, header values and text templates. Their brace placeholders are filled
 * by string.Replace in the managers and the runner.
 */
using System;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// Defines constants for Talmevel session upload.
    /// </summary>
    public static class SessionUploadConstants
    {
        /// <summary>
        /// Placeholders are matched literally by Replace, so a template and its token must spell
        /// the braces and name the same way.
        /// </summary>
        public const string UserIdToken = "{userId}";
        public const string AccessTokenToken = "{accessToken}";
        public const string SessionIdToken = "{sessionId}";

        public const string TalmevelRestSuffix = "/Talmevel/PublicAPI/REST";
        public const string FolderServiceSuffix = "/Talmevel/PublicAPI/4.6/SessionManagement.svc";
        public const string SessionUploadSuffix = "/sessionUpload";
        public const string LegacyLoginSuffix = "/Talmevel/api/v1/auth/legacyLogin";

        public const string SoapFolderHeaderValue = "http://tempuri.org/ISessionManagement/GetPersonalFolderForUser";

        /// <summary>
        /// Retry delay between GetSessionUploadInfo calls.
        /// </summary>
        public static readonly TimeSpan SessionIdRetryDelay = TimeSpan.FromSeconds(3);

        /// <summary>
        /// URL suffix for a link that points to a Talmevel session.
        /// </summary>
        public static readonly string ShareLocationSuffix = "/Talmevel/Pages/Viewer.aspx?id={sessionId}";

        /// <summary>
        /// Replace turns this into, for example, "Bearer abc" for access token abc.
        /// </summary>
        public static readonly string AuthHeaderValue = "Bearer {accessToken}";

        /// <summary>
        /// The user id's ToString text replaces {userId}; allowCreation is always sent as false.
        /// </summary>
        public static readonly string PersonalFolderRequestBody =
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetPersonalFolderForUser xmlns=\"http://tempuri.org/\"><userId>{userId}</userId><allowCreation>false</allowCreation></GetPersonalFolderForUser></s:Body></s:Envelope>";
    }
}
