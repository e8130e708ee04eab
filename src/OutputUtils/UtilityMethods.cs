using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace OutputUtils
{
    /// <summary>
    /// Provides methods that can be used across multiple unrelated classes
    /// </summary>
    public static class UtilityMethods
    {
        #region Browser Handling

        #region Cookie Suppression

        /// <summary>
        /// Tells the bower to not load cookies
        /// </summary>
        /// <param name="window">The application window</param>
        public static void SuppressCookiePersistence(Window window)
        {
            // Suppress cookie persistence by overriding the registry setting for this instance of the application.
            var suppressOptionValue = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
            // The native option reads a 4-byte int, so the buffer is sized from int and the length
            // argument passed below is 4.
            Marshal.StructureToPtr(3, suppressOptionValue, true);
            // The option takes no handle: it applies to this whole process and leaves the stored
            // setting alone.
            NativeMethods.InternetSetOption(IntPtr.Zero, NativeMethods.INTERNET_OPTION_SUPPRESS_BEHAVIOR, suppressOptionValue, 4);
            Marshal.FreeCoTaskMem(suppressOptionValue);
        }
        #endregion

        #region JavaScript Suppression

        /// <summary>
        /// Disables the JavaScript alert boxes for the given <see cref="WebBrowser"/> control
        /// </summary>
        /// <param name="browser">The WebBrowser control for which script errors should be suppressed</param>
        public static void SuppressScriptErrors(WebBrowser browser)
        {
            // The handler runs after every navigation because each navigation loads a new
            // document. Subscribing more than once runs it once per subscription.
            browser.Navigated += OnScriptSuppressedBrowserNavigated;
        }

        /// <summary>
        /// After each navigation of the given <see cref="WebBrowser"/> control, we set JavaScript errors suppressed
        /// </summary>
        /// <param name="sender">Should be the WebBrowser control</param>
        /// <param name="e"><see cref="NavigationEventArgs"/></param>
        private static void OnScriptSuppressedBrowserNavigated(object sender, NavigationEventArgs e)
        {
            WebBrowser browser = sender as WebBrowser;
            if (browser != null)
            {
                // Document is null before the first page loads, and the cast then yields null, so
                // nothing is done for that navigation.
                NativeMethods.IOleServiceProvider serviceProvider = browser.Document as NativeMethods.IOleServiceProvider;
                if (serviceProvider != null)
                {
                    var IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                    var IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                    object webBrowser;
                    serviceProvider.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                    // Silent is set by late binding on the returned COM object. If the service
                    // query returns nothing, this is skipped.
                    webBrowser?.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.PutDispProperty, null, webBrowser, new object[] { true });
                }
            }
        }

        #endregion

        #endregion

        #region File Handling

        /// <summary>
        /// Gets the title for the video to be published. In some circumstances the file name may not be appropriate.
        /// </summary>
        /// <param name="filePath">The file for upload</param>
        /// <returns>A non-guid value. If file path is a guid, it returns the script recording file creation date and time converted to a string. Otherwise it returns the name of the file.</returns>
        public static string GetUploadFileName(string filePath)
        {
            var uploadFileName = Path.GetFileNameWithoutExtension(filePath);
            // GetTempPath ends with a backslash while GetDirectoryName does not, hence the
            // appended one. A file sitting directly in the temp folder gets a date name even when
            // its name is not a guid.
            bool filePathIsTempGuid = Path.GetDirectoryName(filePath) + "\\" == Path.GetTempPath();
            // The file name is kept only when it is neither a guid nor in the temp folder.
            if (!Guid.TryParse(uploadFileName, out _) && !filePathIsTempGuid)
            {
                return uploadFileName;
            }

            FileInfo file = new FileInfo(filePath);
            // Separators are quoted literals, so no culture separator or colon ends up in the
            // title. The result looks like 2000-01-02_13-04-05.
            uploadFileName = file.CreationTime.ToString("yyyy'-'MM'-'dd'_'HH'-'mm'-'ss");
            return uploadFileName;
        }
        #endregion

        /// <summary>
        /// Get the product version of the current executable.
        /// </summary>
        /// <returns>A <see cref="string"/> containing the major.minor.build product version of the running application.</returns>
        public static string GetProductVersion()
        {
            // Check to make sure the main module is present
            ProcessModule module = Process.GetCurrentProcess().MainModule;
            // A missing main module yields an empty string instead of a version.
            if (null == module)
            {
                return string.Empty;
            }

            // Get the ProductVersion as a Version so that we can then slice off the revision id.
            Version productVersion = new Version(module.FileVersionInfo.ProductVersion);
            return productVersion.ToString(3);
        }
    }
}
