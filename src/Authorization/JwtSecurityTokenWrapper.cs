/*
 * Adapts a JwtSecurityToken to IJwtSecurityToken, passing Subject and Issuer straight through and
 * looking up payload claims by their type.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;

namespace Talmevel.Authorization
{
    /// <summary>
    /// The wrapper class for <c>JwtSecurityToken</c>
    /// </summary>
    public class JwtSecurityTokenWrapper : IJwtSecurityToken
    {
        private readonly JwtSecurityToken _jwtSecurityToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="JwtSecurityTokenWrapper"/> class.
        /// </summary>
        public JwtSecurityTokenWrapper(JwtSecurityToken jwtSecurityToken)
        {
            // A null token fails here at construction, so the members below never need their own
            // null check.
            _jwtSecurityToken = jwtSecurityToken ?? throw new ArgumentNullException(nameof(jwtSecurityToken));
        }

        public string Subject => _jwtSecurityToken.Subject;

        public string Issuer => _jwtSecurityToken.Issuer;

        public string GetClaimFromType(string type)
        {
            // Only the first claim of a matching type is used, and the type comparison is exact
            // and case-sensitive.
            Claim claim = _jwtSecurityToken.Payload.Claims.Where(c => c.Type == type).FirstOrDefault();

            if (claim != null)
            {
                return claim.Value;
            }

            // A missing claim yields an empty string, not null.
            return string.Empty;
        }
    }
}
