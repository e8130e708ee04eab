namespace Talmevel.AmazonS3
{
    /// <summary>
    /// Constants that represent values relevant to uploading files to S3.
    /// </summary>
    public static class AmazonConstants
    {
        /// <summary>
        /// Path fragment representing a base upload target of Talmevel.
        /// </summary>
        public const string UploadTargetPathFragment_Talmevel = "/Talmevel/";

        /// <summary>
        /// Path fragment representing an upload target of Talmevel's Upload bucket.
        /// </summary>
        public const string UploadTargetPathFragment_TalmevelUpload = "/Talmevel/Upload/";

        /// <summary>
        /// The name of the bucket used for uploading media.
        /// </summary>
        public const string UploadBucketName = "Upload";

        /// <summary>
        /// The standard size for a part that gets uploaded in a multipart upload request.
        /// </summary>
        public const long UploadPartSize = 5242880; // 5 MB
    }
}
