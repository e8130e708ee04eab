// The host's part, in short: it hands the browser's sign-in callback link to the plug-in, shows
// the upload's progress, and sends the files named on the command line to the plug-in's output.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Talmevel;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Host
{
    internal class ConsoleProtocolContext : IProtocolContext
    {
        public string ProtocolScheme => "techsmithcamtasia";

        public event EventHandler<ProtocolEventArgs> ProtocolStringReceived;

        public void Receive(string protocolString)
        {
            ProtocolStringReceived?.Invoke(this, new ProtocolEventArgs(protocolString));
        }
    }

    internal class ConsoleOutputListener : IOutputListener
    {
        public void ReportOutputProgress(int percentComplete, int secondsRemaining)
        {
            Console.WriteLine($"{percentComplete}%");
        }
    }

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var protocolContext = new ConsoleProtocolContext();
            var plugin = new TalmevelOutputPlugin(protocolContext);

            if (string.IsNullOrEmpty(plugin.AuthorizationManager.AccessToken))
            {
                plugin.AuthorizationManager.LaunchWebSignIn();
                Console.Write("Sign in in the browser, then paste the link that it opens: ");
                protocolContext.Receive(Console.ReadLine());
            }

            var files = args.Select(path => new FileMetadata { FilePath = Path.GetFullPath(path), FileSize = new FileInfo(path).Length });
            var result = plugin.OutputAsync(files.ToList(), new ConsoleOutputListener(), CancellationToken.None).GetAwaiter().GetResult();

            Console.WriteLine($"{result.Result}: {result.Message} {result.OutputLocation}");
            return result.Result == OutputResult.Success ? 0 : 1;
        }
    }
}
