/*
 * Checks whether the current user, as reported by the authentication state provider, holds a claim
 * with the given type and value.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace CyvaVel.Blazor.Client.Helpers
{
    public class ClaimsHelper
    {
        private readonly AuthenticationStateProvider _authenticationStateProvider;

        public ClaimsHelper(AuthenticationStateProvider authenticationStateProvider)
        {
            _authenticationStateProvider = authenticationStateProvider;
        }

        public async Task<bool> DoesCurrentUserHaveClaimAsync(string claimType, string claimValue)
        {
            var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();
            var user = authState.User;

            // Type and value use ordinal, case-sensitive equality, so a value that differs only in
            // case does not match.
            return user.HasClaim(c => c.Type == claimType && c.Value == claimValue);
        }

      

    
    }
}
