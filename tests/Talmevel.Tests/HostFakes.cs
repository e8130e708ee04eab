using System;
using System.Collections.Generic;
using System.Net;
using Talmevel.Authorization;
using Talmevel.Rest;
using Talmevel.UI;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.Tests
{
    /// <summary>
    /// The host's URL scheme handling.
    /// </summary>
    internal class ProtocolContext : IProtocolContext
    {
        public string ProtocolScheme { get; set; } = "techsmithcamtasia";

        public event EventHandler<ProtocolEventArgs> ProtocolStringReceived;

        public void Receive(string protocolString)
        {
            ProtocolStringReceived?.Invoke(this, new ProtocolEventArgs(protocolString));
        }
    }

    /// <summary>
    /// The browser: it asks the stand-in's sign-in page for the sign-in link's path and query, and
    /// hands the link that the page redirects to back to the host.
    /// </summary>
    internal class Browser : IProcess
    {
        private readonly ProtocolContext _protocolContext;

        public Browser(ProtocolContext protocolContext)
        {
            _protocolContext = protocolContext;
        }

        public List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// What happens to the callback link on its way back, for a test that alters it.
        /// </summary>
        public Func<string, string> Callback { get; set; } = link => link;

        public void Start(string fileName)
        {
            OpenedUrls.Add(fileName);
            if (!fileName.StartsWith(AuthorizationConstants.SignInUrl.Substring(0, AuthorizationConstants.SignInUrl.IndexOf('?')), StringComparison.Ordinal))
            {
                return;
            }

            var request = (HttpWebRequest)WebRequest.Create("https://localhost" + new Uri(fileName).PathAndQuery);
            request.AllowAutoRedirect = false;
            string callback;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                callback = response.Headers[HttpResponseHeader.Location];
            }

            _protocolContext.Receive(Callback(callback));
        }
    }

    internal class ConnectedInternetChecker : IInternetChecker
    {
        public bool IsConnectedToInternet() => true;

        public bool TryToReconnectToInternet() => true;
    }

    /// <summary>
    /// The user at the share dialog, with fixed answers.
    /// </summary>
    internal class ShareDialogAnswers : IShareDialogFactory, IShareDialog
    {
        public bool? Accept { get; set; } = true;
        public string OutputTitle { get; set; } = "Quarterly review";
        public string OutputDescription { get; set; } = "Numbers & plans";
        public bool IncludeCaptions { get; set; } = true;
        public string SuggestedTitle { get; private set; }

        public IShareDialog CreateShareDialog(string suggestedTitle)
        {
            SuggestedTitle = suggestedTitle;
            return this;
        }

        public bool? ShowDialog() => Accept;
    }

    internal class OutputListener : IOutputListener
    {
        public List<int> Percentages { get; } = new List<int>();

        public void ReportOutputProgress(int percentComplete, int secondsRemaining)
        {
            Percentages.Add(percentComplete);
        }
    }
}
