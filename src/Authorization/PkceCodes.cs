namespace Talmevel.Authorization
{
    /// <summary>
    /// A container for PKCE codes.
    /// </summary>
    public class PkceCodes
    {
        /// <summary>
        /// Gets or sets the PKCE code verifier.
        /// </summary>
        public string CodeVerifier { get; set; }

        /// <summary>
        /// Gets or sets the PKCE code challenge.
        /// </summary>
        public string CodeChallenge { get; set; }
    }
}
