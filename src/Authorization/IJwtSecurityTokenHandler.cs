namespace Talmevel.Authorization
{
    /// <summary>
    /// A wrapper interface for <c>System.IdentityModel.Tokens.Jwt</c>'s <c>JwtSecurityTokenHandler</c>.
    /// </summary>
    public interface IJwtSecurityTokenHandler
    {
        /// <summary>
        /// Returns a value that indicates whether the specified security token can be read.
        /// </summary>
        /// <param name="token">The given token.</param>
        /// <returns><c>true</c> if <c>token</c> can be read.</returns>
        bool CanReadToken(string token);

        /// <summary>
        /// Reads and validates a security token.
        /// </summary>
        /// <param name="token">A string that contains a JSON Web Token (JWT).</param>
        /// <returns>A <see cref="IJwtSecurityToken"/> that represents JSON Web Token (JWT) access token.</returns>
        IJwtSecurityToken ReadToken(string token);
    }
}
