namespace Talmevel.Authorization
{
    /// <summary>
    /// Factory for creating instances of <see cref="IJwtSecurityTokenHandler"/>
    /// </summary>
    public interface IJwtSecurityTokenHandlerFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="IJwtSecurityTokenHandler"/>
        /// </summary>
        /// <returns>A new instance of <see cref="IJwtSecurityTokenHandler"/></returns>
        IJwtSecurityTokenHandler CreateJwtSecurityTokenHandler();
    }
}
