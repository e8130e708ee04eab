// Stand-in for the host's plug-in SDK: where an output plug-in reports its progress to the host.
namespace TechSmith.ExtensibilityFramework.Plugins.Output
{
    public interface IOutputListener
    {
        /// <summary>
        /// Reports how far the output has come.
        /// </summary>
        /// <param name="percentComplete">From 0 to 100.</param>
        /// <param name="secondsRemaining">The time left, or -1 when it is not known.</param>
        void ReportOutputProgress(int percentComplete, int secondsRemaining);
    }
}
