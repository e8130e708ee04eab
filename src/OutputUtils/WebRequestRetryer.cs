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
            // Awaits may resume on other threads, so this call is told apart by an ID of its own.
            var requestId = Interlocked.Increment(ref _lastRequestId);
            // Try the request up to MaxRetries times.
            for (int i = 0; i < MaxRetries; i++)
            {
                bool isLastTry = (i == MaxRetries - 1);
                try
                {
                    var response = await request().ConfigureAwait(false);

                    // Since this request is the one successfully handling requests to the auth server, set the master request to the non-existent request ID.
                    if (_masterRequestId == requestId)
                    {
                        _masterRequestId = InvalidRequestId;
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
                    ShowOrWaitForErrorMessageBox(requestId);
                    // _shouldRetry is static, so requests that did not show the prompt act on the
                    // master request's last answer.
                    if (_shouldRetry)
                    {
                        // The loop's i++ follows, so a retried round starts at i=1. That gives
                        // four more attempts, with backoff starting near two seconds.
                        i = 0;
                    }
                    else
                    {
                        // The master request gives up, so the next failing request asks again.
                        if (_masterRequestId == requestId)
                        {
                            _masterRequestId = InvalidRequestId;
                        }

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
        private static void ShowOrWaitForErrorMessageBox(int requestId)
        {
            // The lock makes threads queue here. It is re-entrant for the same thread, which this
            // relies on.
            lock (ThreadLock)
            {
                // Only the master request, or the first request when there is none, shows the
                // prompt. Others wait on the lock, skip the dialog and reuse the stored answer.
                if (_masterRequestId == InvalidRequestId || _masterRequestId == requestId)
                {
                    // This request is the master request, so show the error message box.
                    _masterRequestId = requestId;

                    // Show the message box to the end user.
                    _shouldRetry = MessageBox.Show(_errorBody, _errorTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
            }
        }
        #endregion

        #region Thead Handling

        /// <summary>
        /// The request ID that no request has.
        /// </summary>
        private const int InvalidRequestId = -1;

        /// <summary>
        /// The ID of the request calling the error dialog
        /// </summary>
        private static int _masterRequestId = InvalidRequestId;

        /// <summary>
        /// The ID given to the latest request.
        /// </summary>
        private static int _lastRequestId;

        /// <summary>
        /// Object to use to control access to code.
        /// </summary>
        private static readonly object ThreadLock = new object();

        #endregion
    }
}
