// Stand-in for the host's plug-in SDK: how an output ended.
namespace TechSmith.ExtensibilityFramework.Plugins.Output
{
    public enum OutputResult
    {
        Success,
        UploadError,
        CanceledByUser,
    }
}
