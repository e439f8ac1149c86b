using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/search")]
    public partial class Search : ComponentBase
    {
        [Inject]
        private NavigationManager NavManager { get; set; }

        [Parameter]
        public string Phrase { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Extract the search phrase from the querys
            var queryString = HttpUtility.ParseQueryString(NavManager.ToAbsoluteUri(NavManager.Uri).Query);
            // ParseQueryString already decodes the phrase; an absent parameter gives an empty
            // phrase, which hides the whole result area.
            Phrase = queryString.Get("phrase") ?? string.Empty;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Escapes the phrase so spaces, ampersands or equals signs survive as a single query
        /// value.
        /// </summary>
        private void PerformSearch()
        {
            // Navigate to the search page with the phrase
            NavManager.NavigateTo($"/search?phrase={Uri.EscapeDataString(Phrase)}");
        }
    }
}
