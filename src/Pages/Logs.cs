/*
 * Loads one page of log entries from the server and lets the user move between pages or pick an
 * entry's JSON. On initialization the "page" query value is read, then that page is fetched from
 * the log API. Errors are only written to the console, which leaves the list unset. A page change
 * reloads the whole app, so initialization runs again with the new query.
 */
using System.Collections.Specialized;
using System.Dynamic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Web;
using Blazored.Toast.Services;
using EvsaTecDesignLanguage.Blazor.Components.Shared;
using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Shared;
using Humanizer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/log")]
    public partial class Logs : ComponentBase
    {
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;
        
        [Inject]
        private HttpClient http { get; set; } = null!;

        [Inject]
        private NavigationManager navigation { get; set; }= null!;

        [Parameter]
        public string page { get; set; } = "1";

        public int pageNumber => int.Parse(page ?? "1");
        
        private PagedItems<LogItemDTO> _logList { get; set; } = null!;

        private string selectedJson { get; set; } = null!;


        protected override async Task OnInitializedAsync()
        {
            try
            {
                NameValueCollection queryString = HttpUtility.ParseQueryString(navigation.ToAbsoluteUri(navigation.Uri).Query);
                // The query value replaces any page set before; if it is absent, page 1 is used.
                page = queryString.Get("page")??"1";
                try
                {
                    _logList = await http.GetFromJsonAsync<PagedItems<LogItemDTO>>("api/log?page="+page);
                }
                catch (HttpRequestException e)
                {
                    Console.WriteLine($"HTTP request error: {e.Message}");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error: {e.Message}");
            }
        }

        private void ChangePage(int newPage)
        {
            // With 5 total pages, requests for 0 or 6 are ignored.
            if (newPage >= 1 && newPage <= _logList.TotalPages)
            {
                // forceLoad makes OnInitializedAsync run again and fetch the requested page.
                navigation.NavigateTo($"/log?page={newPage}", forceLoad: true);
            }
        }
        
        /// <summary>
        /// Called with no argument, this sets the selection to an empty string.
        /// </summary>
        private void SelectJson(string json = "")
        {
            selectedJson = json;
        }
    }
}
