namespace Talmevel.AmazonS3
{
    /// <summary>
    /// An interface for an object that tracks the total progress of all the files being uploaded to a session.
    /// </summary>
    public interface ITotalProgressListener
    {
        /// <summary>
        /// Lets the listener know that we're starting to upload something.
        /// </summary>
        void Start();

        /// <summary>
        /// Reports progress of the upload.
        /// </summary>
        /// <param name="bytesUploaded">The number of bytes of the source file that have been uploaded.</param>
        void AddProgress(long bytesUploaded);

        /// <summary>
        /// Lets the listener know that we've finished uploading something.
        /// </summary>
        void Finish();
    }
}
