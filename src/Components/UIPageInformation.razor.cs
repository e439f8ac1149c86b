/*
 * Pager that asks the parent for a page through PageChanged, including a number typed in and
 * confirmed with Enter. It never sets Page itself, so the parent must pass the new value back in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client.Components
{
    public partial class UIPageInformation
    {
        
       

        private string TypedInPage { get; set; }

     
        [Parameter]
        public int Page { get; set; }

        [Parameter]
        public int PageSize { get; set; }

        [Parameter]
        public int TotalItems { get; set; }

        [Parameter]
        public int TotalPages { get; set; }

        [Parameter]
        public EventCallback<int> PageChanged { get; set; }


        protected override void OnInitialized()
        {
            // Set only once, at initialization, so later changes to Page do not update the typed
            // text.
            TypedInPage = Page.ToString();
        }

        private async Task ChangePage(int newPage)
        {

            // Example: with TotalPages 5, pages 0 and 6 are ignored and 5 is raised; if TotalPages
            // is 0, every page is rejected.
            if (newPage >= 1 && newPage <= TotalPages)
            {
                await PageChanged.InvokeAsync(newPage);
            }
        }

        private async Task HandleKeyDown(KeyboardEventArgs args)
        {
            if (args.Key == "Enter")
            {
                if (int.TryParse(TypedInPage, out var parsedPage))
                {
                    await ChangePage(parsedPage);
                }

            }
        }

    }
}
