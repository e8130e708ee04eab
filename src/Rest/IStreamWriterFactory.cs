namespace Talmevel.Rest
{
    /// <summary>
    /// A factory for generating instances of <see cref="IStreamWriter"/>.
    /// </summary>
    public interface IStreamWriterFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IStreamWriter"/> that can write to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to createthe writer for.</param>
        /// <returns>An instance of <see cref="IStreamWriter"/>.</returns>
        IStreamWriter CreateStreamWriter(IStream stream);
    }
}
