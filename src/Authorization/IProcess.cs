namespace Talmevel.Authorization
{
    /// <summary>
    /// A simple wrapper class for <c>System.Diagnostics.Process</c>
    /// </summary>
    public interface IProcess
    {
        /// <summary>
        /// Starts the process resource specifies by the process's fileName. If there's already a process resource associated with this <see cref="IProcess"/> object then that previous resource gets replaced.
        /// </summary>
        /// <param name="fileName">The name of a document, application, or other file.</param>
        void Start(string fileName);
    }
}
