/*
 * Puts JwtSecurityTokenHandler behind IJwtSecurityTokenHandler so that token parsing can be
 * substituted; each token it reads is wrapped in JwtSecurityTokenWrapper.
 */
using System;
using System.IdentityModel.Tokens.Jwt;

namespace Talmevel.Authorization
{
    public class JwtSecurityTokenHandlerWrapper:IJwtSecurityTokenHandler
    {
        private readonly JwtSecurityTokenHandler _jwtSecurityTokenHandler;

        public JwtSecurityTokenHandlerWrapper(JwtSecurityTokenHandler jwtSecurityTokenHandler)
        {
            _jwtSecurityTokenHandler = jwtSecurityTokenHandler 
                                       ?? throw new ArgumentNullException(nameof(jwtSecurityTokenHandler));
        }

        public bool CanReadToken(string token)
        {
            return _jwtSecurityTokenHandler.CanReadToken(token);
        }

        public IJwtSecurityToken ReadToken(string token)
        {
            // ReadToken throws on text it cannot parse, which is why callers check CanReadToken
            // first. The as-cast passes null to the wrapper if the result is not a
            // JwtSecurityToken.
            return new JwtSecurityTokenWrapper(_jwtSecurityTokenHandler.ReadToken(token) as JwtSecurityToken);
        }
    }
}
