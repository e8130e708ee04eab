namespace Talmevel.Authorization
{
    /// <summary>
    /// A factory for creating PKCE codes; you shouldn't need to instantiate this interface manually
    /// </summary>
    public interface IPkceFactory
    {
        /// <summary>
        /// Generate PKCE codes.
        /// </summary>
        /// <returns>
        /// A <see cref="PkceCodes"/> object containing the PKCE code verifier and PKCE code challenge.
        /// </returns>
        PkceCodes GeneratePkceCodes();
    }
}
