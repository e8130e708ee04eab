using System.Windows;

namespace Talmevel.UI
{
    /// <summary>
    /// The wrapper class for WPF's <c>MessageBox</c>
    /// </summary>
    public class MessageBoxWrapper : IMessageBox
    {
        public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
