namespace Talmevel.Authorization
{
    /// <summary>
    /// Security token that represents JSON Web Token (JWT) access token.
    /// </summary>
    public interface IJwtSecurityToken
    {
        /// <summary>
        /// The token's "sub" claim, identifying the signed-in user.
        /// </summary>
        string Subject { get; }
        /// <summary>
        /// The "iss" claim, naming who issued the token.
        /// </summary>
        string Issuer { get; }

        /// <summary>
        /// Gets the first claim that matches the given claim type.
        /// </summary>
        /// <param name="type">The type of claim.</param>
        /// <returns>The value of the first claim with the given type, or an empty string if none are found.</returns>
        string GetClaimFromType(string type);
    }
}
