// Stand-in for the sign-in service: signs in the user that the client's settings name under
// SignIn:UserName, with the claims listed under SignIn:Claims; with no user named, the visitor is
// not signed in.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;

namespace StandIns
{
    public class ConfiguredAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly IConfiguration _configuration;

        public ConfiguredAuthenticationStateProvider(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var signIn = _configuration.GetSection("SignIn");
            var identity = new ClaimsIdentity();
            if (!string.IsNullOrEmpty(signIn["UserName"]))
            {
                var claims = signIn.GetSection("Claims").GetChildren().Select(c => new Claim(c.Key, c.Value ?? string.Empty));
                identity = new ClaimsIdentity(claims.Prepend(new Claim(ClaimTypes.Name, signIn["UserName"])), "StandInSignIn");
            }
            return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
        }
    }
}
