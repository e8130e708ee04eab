using System.Windows;

namespace Talmevel.UI
{
    /// <summary>
    /// A simple wrapper for WPF's MessageBox.
    /// </summary>
    public interface IMessageBox
    {
        /// <summary>
        /// Invokes the static WPF method <c>MessageBox.Show()</c>.
        /// </summary>
        /// <param name="messageBoxText">A <c>string</c> that specifies the text to display.</param>
        /// <param name="caption">A <c>string</c> that specifies the caption to display.</param>
        /// <param name="button">A <c>System.Windows.MessageBoxButton</c> value that specifies which button or buttons to display in the message box.</param>
        /// <param name="icon">A <c>System.Windows.MessageBoxImage</c> value that specifies the icon to display.</param>
        /// <returns>A <c>System.Windows.MessageBoxResult</c> value that specifies which message box button is clicked by the user.</returns>
        MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
    }
}
