using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Security.Claims;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/dashboard")]
    [Route("/")]
    public partial class Dashboard : ComponentBase
    {
        
    }
}
