/*
 * Chat page at /chat, open only to authorized users, that reads the phrase query value from the
 * current URL into Phrase when it initializes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Web;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/chat")]
    public partial class Chat : ComponentBase
    {
        [Parameter]
        public string Phrase { get; set; } = default!;

        [Inject]
        private NavigationManager NavManager { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // Get returns null when the query has no phrase key, so Phrase then becomes an empty
            // string.
            var query = HttpUtility.ParseQueryString(NavManager.ToAbsoluteUri(NavManager.Uri).Query);
            // ParseQueryString already decodes the value.
            Phrase = query.Get("phrase") ?? string.Empty;

            await base.OnInitializedAsync();
        }
    }
}
