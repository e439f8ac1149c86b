using Microsoft.AspNetCore.Components;

namespace CyvaVel.Blazor.Client.Shared;

/// <summary>
/// Sends a visitor who is not signed in to the sign-in service, which brings the browser back to
/// the address it left.
/// </summary>
public class RedirectToLogin : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; }

    protected override void OnInitialized()
    {
        Navigation.NavigateTo($"authentication/login?returnUrl={Uri.EscapeDataString(Navigation.Uri)}");
    }
}
