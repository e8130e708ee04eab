/*
 * Forwards the connectivity check to NativeMethods so it can be replaced through INativeMethods.
 */
using OutputUtils;

namespace Talmevel.Rest
{
    public class NativeMethodsWrapper : INativeMethods
    {
        public bool IsConnectedToInternet()
        {
            return NativeMethods.IsConnectedToInternet();
        }
    }
}
