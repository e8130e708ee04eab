using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace OutputUtils
{
    /// <summary>
    /// Calls into the operating system.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The WinINet option that overrides a stored browser behaviour, such as cookie persistence, for this process.
        /// </summary>
        public const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;

        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        /// <summary>
        /// Whether a network interface other than the loopback one is up.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// The COM IServiceProvider interface, which a browser document implements.
        /// </summary>
        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
    }
}
