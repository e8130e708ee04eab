namespace Talmevel.UI
{
    /// <summary>
    /// A dialog for allowing the user to initiate the upload process.
    /// </summary>
    public interface IShareDialog
    {
        /// <summary>
        /// Gets the Output Title from the Share Dialog to be used for output.
        /// </summary>
        string OutputTitle { get;}

        /// <summary>
        /// Gets the Output Description from the Share Dialog to be used for output.
        /// </summary>
        string OutputDescription { get; }
        
        /// <summary>
        /// Gets the state of the Include Captions checkbox.
        /// </summary>
        bool IncludeCaptions { get; }

        /// <summary>
        /// Opens the dialog box modally, waits for the user to complete, then returns a value indicating whether or not the dialog box was accepted.
        /// </summary>
        /// <returns>A Nullable of bool where true indicates the upload process should proceed. False and null indicate the upload process should be aborted.</returns>
        bool? ShowDialog();
    }
}
