namespace Talmevel.Rest
{
    /// <summary>
    /// Checks whether the user has an active Internet connection or not.
    /// </summary>
    public interface IInternetChecker
    {
        /// <summary>
        /// Determines whether or not the user has an active Internet connection.
        /// </summary>
        /// <returns><c>true</c> if user has an Internet connection; <c>false</c> otherwise.</returns>
        bool IsConnectedToInternet();

        /// <summary>
        /// Attempts to detect whether a user is connected to the Internet by calling <see cref="IsConnectedToInternet()"/>. If the user is not connected, try again once after a random amount of time between 0 and 1000 milliseconds.
        /// </summary>
        /// <returns><c>true</c> if user has an Internet connection; <c>false</c> otherwise.</returns>
        bool TryToReconnectToInternet();
    }
}
