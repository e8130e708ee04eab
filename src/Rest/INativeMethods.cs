namespace Talmevel.Rest
{
    /// <summary>
    /// An interface for calling system methods.
    /// </summary>
    public interface INativeMethods
    {
        /// <summary>
        /// Determines whether or not the user has an active Internet connection.
        /// </summary>
        /// <returns><c>true</c> if user has an Internet connection; <c>false</c> otherwise.</returns>
        bool IsConnectedToInternet();
    }
}
