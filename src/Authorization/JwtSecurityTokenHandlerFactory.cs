/*
 * Returns a fresh wrapped JwtSecurityTokenHandler on each call, so every token read gets its own
 * handler.
 */
using System.IdentityModel.Tokens.Jwt;

namespace Talmevel.Authorization
{
    public class JwtSecurityTokenHandlerFactory : IJwtSecurityTokenHandlerFactory
    {
        public IJwtSecurityTokenHandler CreateJwtSecurityTokenHandler()
        {
            return new JwtSecurityTokenHandlerWrapper(new JwtSecurityTokenHandler());
        }
    }
}
