using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace OutputUtils
{
    /// <summary>
    /// When we try registering a new device for a user, we sometimes (but not always) get some degree of error in our response. 
    /// This class ensures that we wait for the correct amount of time, cleans up old requests and responses that may have been held open, 
    /// and ensures that we do not perform another request until the correct amount of time has elapsed. 
    /// The caller to this helper class must provide a function that takes no arguments and successfully executes. 
    /// It is important to be aware of the await keyword before the function and return the generected Task.
    /// </summary>
    internal static class WebRequestRetryer
    {
        #region General
        /// <summary>
        /// The maximum number of times in a row we attempt to send the request. This number will never be less than two.
        /// </summary>
        private const int MaxRetries = 5;
        private static bool _shouldRetry;
        private static string _errorTitle;
        private static string _errorBody;
        /// <summary>
        /// These texts are shared by every caller and are what the retry prompt shows, so set them
        /// before requests can fail.
        /// </summary>
        public static void SetErrorText(string title, string body)
        {
            _errorTitle = title;
            _errorBody = body;
        }
        #endregion

        #region Request Handling
        /// <summary>
        /// Executes an HttpRequest
        /// </summary>
        /// <param name="request">We take in a function and its caller as an argument instead of a function, to make the function easily swappable. 
        /// </param>
        /// <param name="cancelToken">the paramater that determines whether the function cancels or not.</param>
        /// <returns>The response on success; otherwise null.</returns>
        public static async Task<HttpResponseMessage> DoRequestAsync(Func<Task<HttpResponseMessage>> request, CancellationToken cancelToken)
        {
            // Try the request up to MaxRetries times.
            for (int i = 0; i < MaxRetries; i++)
            {
                bool isLastTry = (i == MaxRetries - 1);
                try
                {
                    var response = await request().ConfigureAwait(false);

                    // Since this thread is the one successfully handling requests to the auth server, set the master thread to the non-existent thread ID.
                    if (_masterThreadId == Environment.CurrentManagedThreadId)
                    {
                        _masterThreadId = InvalidThreadId;
                    }

                    return response;
                }
                catch (HttpRequestException)
                {
                    // 1) Retry because we had a physical problem with the connection.
                    if (!isLastTry)
                    {
                        // The wait doubles each pass plus up to one second of jitter: i=0 waits
                        // 1000–2000 ms and i=3 waits 8000–9000 ms. If the token fires during the
                        // wait, the TaskCanceledException escapes this method instead of returning
                        // null.
                        await Task.Delay(((1 << i) * 1000) + new Random().Next(1001), cancelToken);
                    }
                }
                catch (TaskCanceledException)
                {
                    // 2) This might be because the request timed out OR because the request was deliberately canceled.
                    // We only want to retry if we timed out. If the request was canceled, the exception is just for notification,
                    // so there's no issue with it; we don't want to wait or retry.
                    if (!cancelToken.IsCancellationRequested && !isLastTry)
                    {
                        await Task.Delay(((1 << i) * 1000) + new Random().Next(1001), cancelToken);
                    }
                }
                catch
                {
                    // 3) Whatever this is, we don't want to keep retrying silently. Treat it as the last try.
                    isLastTry = true;
                }

                // Cancellation is checked after any failure, so a canceled caller gets null
                // without being prompted.
                if (cancelToken.IsCancellationRequested)
                {
                    // 4) Whatever it was that got us here, the user doesn't want to retry right now, so just quit and don't retry.
                    return null;
                }

                if (isLastTry)
                {
                    // 5) Since this is the last try, tell the user there's an issue, and continue based on the user's choice.
                    ShowOrWaitForErrorMessageBox();
                    // _shouldRetry is static, so threads that did not show the prompt act on the
                    // master thread's last answer.
                    if (_shouldRetry)
                    {
                        // The loop's i++ follows, so a retried round starts at i=1. That gives
                        // four more attempts, with backoff starting near two seconds.
                        i = 0;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Used to display an error message about trouble connecting when an HttpRequest fails. This function can only execute on one thread at a time. The threads will queue up and wait there.
        /// </summary>
        /// <remarks>
        /// While this seems like it could be rewritten using a <see cref="SemaphoreSlim" />,
        /// it is actually crucial that we retain the re-entrant behavior that locks have.
        /// This is because we are working with threads rather than typical Tasks.
        /// Using this function on a <see cref="Task"/> or <see cref="System.Threading.Tasks.Task{TResult}"/>
        /// may cause a deadlock.
        /// </remarks>
        private static void ShowOrWaitForErrorMessageBox()
        {
            // The lock makes threads queue here. It is re-entrant for the same thread, which this
            // relies on.
            lock (ThreadLock)
            {
                // Only the master thread, or the first thread when there is none, shows the
                // prompt. Others wait on the lock, skip the dialog and reuse the stored answer.
                if (_masterThreadId == InvalidThreadId || _masterThreadId == Environment.CurrentManagedThreadId)
                {
                    // This thread is the master thread, so show the error message box.
                    _masterThreadId = Environment.CurrentManagedThreadId;

                    // Show the message box to the end user.
                    _shouldRetry = MessageBox.Show(_errorBody, _errorTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
            }
        }
        #endregion

        #region Thead Handling

        /// <summary>
        /// The thread ID that no managed thread can have.
        /// </summary>
        private const int InvalidThreadId = -1;

        /// <summary>
        /// The ID of the managed thread calling the error dialog
        /// </summary>
        private static int _masterThreadId = InvalidThreadId;

        /// <summary>
        /// Object to use to control access to code.
        /// </summary>
        private static readonly object ThreadLock = new object();

        #endregion
    }
}
