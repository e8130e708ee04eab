/*
 * Reports connectivity through the native check, and while offline keeps asking the user to
 * reconnect through an OK/Cancel message box.
 */
using System;
using System.Windows;
using Talmevel.Properties;
using Talmevel.UI;

namespace Talmevel.Rest
{
    public class InternetChecker : IInternetChecker
    {
        private readonly INativeMethods _nativeMethods;
        private readonly IMessageBox _messageBox;

        public InternetChecker(INativeMethods nativeMethods, IMessageBox messageBox)
        {
            _nativeMethods = nativeMethods ?? throw new ArgumentNullException(nameof(nativeMethods));
            _messageBox = messageBox ?? throw new ArgumentNullException(nameof(messageBox));
        }

        public bool IsConnectedToInternet()
        {
            return _nativeMethods.IsConnectedToInternet();
        }

        /// <summary>
        /// Returns true at once if already connected. Otherwise each OK re-checks the connection
        /// and shows the box again while still offline. Any result other than OK returns false. The
        /// loop blocks the calling thread until one of these happens.
        /// </summary>
        public bool TryToReconnectToInternet()
        {
            bool reconnected = IsConnectedToInternet();
            while (! reconnected)
            {
                var result = _messageBox.Show(Resources.IDS_NoInternet,
                    Resources.IDS_NoInternetHeader,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Exclamation);
                if (result != MessageBoxResult.OK)
                {
                    return false;
                }

                reconnected = IsConnectedToInternet();
            }
            return true;
        }
    }
}
