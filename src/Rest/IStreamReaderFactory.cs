namespace Talmevel.Rest
{
    /// <summary>
    /// A factory for generating instances of <see cref="IStreamReader"/>.
    /// </summary>
    public interface IStreamReaderFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IStreamReader"/> that can read the specified stream.
        /// </summary>
        /// <param name="stream">The stream to createthe reader for.</param>
        /// <returns>An instance of <see cref="IStreamReader"/>.</returns>
        IStreamReader CreateStreamReader(IStream stream);
    }
}
