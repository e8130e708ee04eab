/*
 * Checks that the PKCE code pair is in S256 form and that overall progress holds at 99 percent
 * until it is finished.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Talmevel.AmazonS3;
using Talmevel.Authorization;
using Xunit;

namespace Talmevel.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PkceChallengeIsTheBase64UrlSha256OfTheVerifier()
        {
            var codes = new PkceFactory().GeneratePkceCodes();

            // The verifier must be 43 characters, and neither string may hold '+', '/' or '=', so
            // both are unpadded base64url.
            Assert.Equal(43, codes.CodeVerifier.Length);
            Assert.DoesNotMatch("[+/=]", codes.CodeVerifier + codes.CodeChallenge);
            using (var sha256 = SHA256.Create())
            {
                var hash = Convert.ToBase64String(sha256.ComputeHash(Encoding.ASCII.GetBytes(codes.CodeVerifier)));
                // The expected challenge is the SHA-256 of the verifier's ASCII bytes, in base64
                // with the padding trimmed and '+' and '/' mapped to '-' and '_'.
                Assert.Equal(hash.TrimEnd('=').Replace('+', '-').Replace('/', '_'), codes.CodeChallenge);
            }
        }

        [Fact]
        public void ProgressStaysAt99UntilFinish()
        {
            var listener = new OutputListener();
            var progress = new TotalProgressListener(200, listener);

            progress.Start();
            progress.AddProgress(50);
            progress.AddProgress(0);
            progress.AddProgress(150);
            progress.AddProgress(100);
            progress.Finish();

            // Six calls give five values, so adding zero reports nothing; 50 of 200 gives 25, and
            // both 200 and 300 of 200 are held at 99 until Finish gives 100.
            Assert.Equal(new[] { 0, 25, 99, 99, 100 }, listener.Percentages);
        }
    }
}
