using System;

using System.Security.Cryptography;
using System.Text;

namespace Talmevel.Authorization
{
    /// <summary>
    /// A factory for creating PKCE codes; you shouldn't need to instantiate this class manually
    /// </summary>
    public class PkceFactory : IPkceFactory
    {
        /// <summary>
        /// Generate PKCE codes.
        /// </summary>
        /// <returns>
        /// A <see cref="PkceCodes"/> object containing the PKCE code verifier and PKCE code challenge.
        /// </returns>
        public PkceCodes GeneratePkceCodes()
        {
            PkceCodes pkceCodes = new PkceCodes();

            // Generate random code verifier string
            RandomNumberGenerator random = RandomNumberGenerator.Create();
            // 32 random bytes encode to 44 Base64 characters with one '=' of padding, so the
            // verifier is 43 characters once the padding is trimmed.
            byte[] randomBuffer = new byte[32];
            random.GetBytes(randomBuffer);

            // Make the code verifier Base64 (and URL) encoded
            string unescapedCodeVerifier = Convert.ToBase64String(randomBuffer);
            pkceCodes.CodeVerifier = GetEscapedCodeString(unescapedCodeVerifier);

            // Hash and Base64 encode (and URL encode) the code verifier to produce the code challenge
            using (SHA256 sha256 = SHA256.Create())
            {
                // The challenge hashes the escaped verifier, the exact string the client sends
                // later, so the server's SHA-256 of that string gives the same challenge.
                var unescapedCodeChallenge = Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(pkceCodes.CodeVerifier)));
                pkceCodes.CodeChallenge = GetEscapedCodeString(unescapedCodeChallenge);
            }

            return pkceCodes;
        }

        /// <summary>
        /// Escape the given Base64 encoded string
        /// Escapes according to the Base64 URL encoding spec: https://tools.ietf.org/html/rfc4648#section-5
        /// </summary>
        /// <param name="unescapedCode">The unescaped Base64 encoded code string.</param>
        /// <returns>A string with the escaped Base64 code.</returns>
        public static string GetEscapedCodeString(string unescapedCode)
        {
            const char Base64PaddingCharacter = '=';
            const char Base64Character62 = '+';
            const char Base64Character63 = '/';
            const char Base64UrlCharacter62 = '-';
            const char Base64UrlCharacter63 = '_';

            // Padding is trimmed first, then '+' and '/' become '-' and '_', so "a+b/c==" turns
            // into "a-b_c" and needs no percent-encoding in a query string.
            return unescapedCode.TrimEnd(Base64PaddingCharacter).Replace(Base64Character62, Base64UrlCharacter62).Replace(Base64Character63, Base64UrlCharacter63);
        }
    }
}
