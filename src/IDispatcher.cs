using System;

namespace Talmevel
{
    /// <summary>
    /// A simple wrapper interface for WPF's <c>System.Windows.Threading.Dispatcher</c> and <c>System.Windows.Threading.DispatcherSynchronizationContext</c>
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Executes the provided callback. 
        /// </summary>
        void Invoke(Action callback);
    }
}
