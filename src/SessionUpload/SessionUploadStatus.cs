namespace Talmevel.SessionUpload
{
    /// <summary>
    /// The state of a session upload; the numeric value is what goes over the wire.
    /// </summary>
    public enum SessionUploadStatus
    {
        /// <summary>
        /// The session upload exists and its files are still being sent.
        /// </summary>
        Created,

        /// <summary>
        /// All files were sent; the server may now turn the upload into a session.
        /// </summary>
        UploadComplete,
    }
}
