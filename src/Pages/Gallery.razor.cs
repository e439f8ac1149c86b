/*
 * Renders the webhook gallery page by hand-building its render tree. First it shows a loading
 * component, then it swaps to a paged table once the gallery items have been fetched.
 * OnInitializedAsync reads the page number from the query string, checks one claim to decide
 * whether the add button appears, and loads one page of items from the API. The header, table and
 * notes are split into helper methods that all write into the same builder, so their sequence
 * numbers are kept distinct across methods. Changing page or adding an item navigates with a full
 * reload, which runs initialisation again for the new URL.
 */
using Blazored.Toast.Services;
using EvsaTecDesignLanguage.Blazor.Components.Shared;
using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using CyvaVel.Blazor.Client.Helpers;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client.Pages
{
    /// <summary>
    /// Both this attribute and the route require an authenticated user before the page is rendered.
    /// </summary>
    [Authorize]
    [Route("/gallery")]
    public class Gallery : ComponentBase
    {
        /// <summary>
        /// Every element this component opens gets this attribute, and every markup literal below
        /// repeats the same text inline, so changing it here alone leaves the literals out of step.
        /// </summary>
        private const string ScopeAttribute = "b-vdz8rnccsp";

        [Inject] IToastService ToastService { get; set; }
        [Inject] ClaimsHelper ClaimsHelper { get; set; }

        [Inject] private NavigationManager navigation { get; set; }
        [Inject] private HttpClient http { get; set; }

        /// <summary>
        /// Set once in OnInitializedAsync and read only by RenderHeader to decide whether the add
        /// button is rendered.
        /// </summary>
        bool UserAuthorisedToModifyGallery;

        /// <summary>
        /// The default of "1" is replaced in OnInitializedAsync by the query string value, or by
        /// "1" again when the query has no page key.
        /// </summary>
        [Parameter]
        public string page { get; set; } = "1";
        /// <summary>
        /// Falls back to 1 when page is not a whole number, as it is read while rendering the
        /// pager.
        /// </summary>
        public int pageNumber => int.TryParse(page, out var number) ? number : 1;
        /// <summary>
        /// Null until the API call succeeds, and BuildRenderTree uses that null to choose the
        /// loading branch.
        /// </summary>
        private PagedItems<GalleryItemDTO> pagedGalleryItems { get; set; }

        /// <summary>
        /// Sequence numbers must stay fixed per call site for diffing: 0 to 5 and 70 are used here,
        /// 6 to 17 by the header, 18 to 69 by the table, and 71 to 75 by the notes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<nav aria-label=\"breadcrumb\" class=\"full-width\" b-vdz8rnccsp><ol class=\"breadcrumb m-0 pl-5\" b-vdz8rnccsp><li class=\"breadcrumb-item\" b-vdz8rnccsp><a href data-qa=\"Home-Breadcrumb\" b-vdz8rnccsp>Home</a></li>\r\n        <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"Gallery-Breadcrumb\" b-vdz8rnccsp>Gallery</li></ol></nav>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mt-4");
            builder.AddAttribute(3, "style", "overflow:auto");
            builder.AddAttribute(4, ScopeAttribute);

            // The first render happens before the awaited fetch completes, so this branch shows
            // the loading component until items arrive.
            if (pagedGalleryItems == null)
            {
                builder.OpenComponent<Loading>(5);
                builder.CloseComponent();
            }
            else
            {
                RenderHeader(builder);

                // When the page has no items, a single message replaces the table, so the pager is
                // not rendered either.
                if (pagedGalleryItems.Items.Count > 0)
                {
                    RenderTable(builder);
                }
                else
                {
                    builder.AddMarkupContent(70, "<div class=\"no-records\" b-vdz8rnccsp><p b-vdz8rnccsp>No records found.</p></div>");
                }

                // The notes block renders after both the table and the empty message, as long as
                // data has loaded.
                RenderNotes(builder);
            }

            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "display: flex;justify-content: space-between;align-items: center;");
            builder.AddAttribute(8, ScopeAttribute);
            builder.AddMarkupContent(9, "<div b-vdz8rnccsp><h4 b-vdz8rnccsp>EvsaTec Webhook Gallery</h4>\r\n                <small class=\"form-text text-muted\" style=\"margin-bottom:10px;\" b-vdz8rnccsp>\r\n                    Outgoing webhooks are a simple way to send automated messages from EvsaTec to your internet servers.\r\n                </small></div>");

            // The button and its click handler are left out of the tree entirely when the claim
            // check was false, rather than being hidden.
            if (UserAuthorisedToModifyGallery)
            {
                builder.OpenElement(10, "button");
                builder.AddAttribute(11, "class", "btn btn-primary");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddGalleryItem));
                builder.AddAttribute(13, "data-qa", "AddGalleryItem-Button");
                builder.AddAttribute(14, "style", "color: #fff; max-height: 34px;");
                builder.AddAttribute(15, "title", "Add an new webhook");
                builder.AddAttribute(16, ScopeAttribute);
                builder.AddMarkupContent(17, "<i class=\"fa fa-plus\" aria-hidden=\"true\" b-vdz8rnccsp></i>");
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "table-responsive");
            builder.AddAttribute(20, ScopeAttribute);

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "id", "dataTable_wrapper");
            builder.AddAttribute(23, "class", "dataTables_wrapper no-footer");
            builder.AddAttribute(24, ScopeAttribute);

            builder.OpenElement(25, "table");
            builder.AddAttribute(26, "id", "dataTable");
            builder.AddAttribute(27, "class", "display table table-striped dataTable no-footer");
            builder.AddAttribute(28, "role", "grid");
            builder.AddAttribute(29, "aria-describedby", "dataTable_info");
            builder.AddAttribute(30, ScopeAttribute);
            builder.AddMarkupContent(31, "<thead b-vdz8rnccsp><tr role=\"row\" b-vdz8rnccsp><th class=\"sorting\" tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-label=\"System: activate to sort column ascending\" style=\"width:10%\" b-vdz8rnccsp>System</th>\r\n                                <th class=\"sorting\" tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-sort=\"ascending\" aria-label=\"Detail: activate to sort column descending\" b-vdz8rnccsp>WebHook Detail</th>\r\n                                <th class=\"sorting\" tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-label=\"Health: activate to sort column ascending\" style=\"width: 10%\" b-vdz8rnccsp>Health</th></tr></thead>\r\n                        ");

            builder.OpenElement(32, "tbody");
            builder.AddAttribute(33, ScopeAttribute);

            // Each row reuses the same sequence numbers 34 to 62, which Blazor accepts because
            // they come from one loop body. Every row gets the class "odd", whatever its position.
            foreach (GalleryItemDTO item in pagedGalleryItems.Items)
            {
                builder.OpenElement(34, "tr");
                builder.AddAttribute(35, "role", "row");
                builder.AddAttribute(36, "class", "odd");
                builder.AddAttribute(37, ScopeAttribute);

                builder.OpenElement(38, "td");
                builder.AddAttribute(39, ScopeAttribute);
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "badge badge-pill badge-primary");
                builder.AddAttribute(42, "style", "opacity:70%");
                builder.AddAttribute(43, ScopeAttribute);
                builder.AddContent(44, item.system);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(45, "\r\n\r\n                                    ");

                builder.OpenElement(46, "td");
                builder.AddAttribute(47, "class", "sorting_1");
                builder.AddAttribute(48, ScopeAttribute);
                builder.OpenElement(49, "a");
                // The item id is appended directly, so an item with id 12 links to /gallery/12.
                builder.AddAttribute(50, "href", "/gallery/" + item.id);
                builder.AddAttribute(51, "target", "_self");
                builder.AddAttribute(52, "style", "font-weight:bolder");
                builder.AddAttribute(53, ScopeAttribute);
                builder.AddContent(54, item.name);
                builder.CloseElement();
                builder.AddMarkupContent(55, "\r\n                                        <br b-vdz8rnccsp>");
                builder.AddContent(56, item.description);
                builder.CloseElement();
                builder.AddMarkupContent(57, "\r\n                                    ");

                builder.OpenElement(58, "td");
                builder.AddAttribute(59, ScopeAttribute);
                // Only an exact empty string counts as healthy. A null value is not equal to ""
                // and so takes the cross branch with no text beside it.
                if (item.systemIssue == "")
                {
                    builder.AddMarkupContent(60, "<i class=\"fa fa-check text-success\" b-vdz8rnccsp></i>");
                }
                else
                {
                    builder.AddMarkupContent(61, "<i class=\"fa fa-times text-danger\" b-vdz8rnccsp></i>");
                    builder.AddContent(62, item.systemIssue);
                }
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(63, "\r\n\r\n                    ");

            // The pager is placed inside the table wrapper and is told the current page from
            // pageNumber, so a non-numeric query value shows as page 1.
            builder.OpenComponent<UIPageInformation>(64);
            builder.AddComponentParameter(65, "PageChanged", EventCallback.Factory.Create<int>(this, ChangePage));
            builder.AddComponentParameter(66, "Page", pageNumber);
            // The page size of 7 is only passed to the pager; the API request sends the page
            // number alone.
            builder.AddComponentParameter(67, "PageSize", 7);
            builder.AddComponentParameter(68, "TotalItems", pagedGalleryItems.TotalItems);
            builder.AddComponentParameter(69, "TotalPages", pagedGalleryItems.TotalPages);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderNotes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UINotesBlock>(71);
            // Heading and BodyContent are passed as render fragments with their own builders, so
            // their sequence numbers 73 and 75 only need to be unique inside each fragment.
            builder.AddAttribute(72, "Heading", (RenderFragment)(heading => heading.AddContent(73, "Notes :")));
            builder.AddAttribute(74, "BodyContent", (RenderFragment)(body => body.AddMarkupContent(75, "<p b-vdz8rnccsp>\r\n                    We offer a selection of webhooks, each with a distinct purpose. These webhooks serve as powerful tools to seamlessly transmit\r\n                    some data from our systems to your internal infrastructure, provided your systems are accessible via the internet.\r\n                    Harness the potential of our webhooks to effortlessly POST data to your internal systems, enabling real-time information flow and\r\n                    enhancing your operational efficiency. It's important to note that not all data is sent in the POST body; the primary goal is to\r\n                    inform other systems that an event has occurred rather than establishing another source of data.\r\n                </p>")));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // This check is awaited before the try block, so an exception thrown here is not
            // caught by the handlers below.
            UserAuthorisedToModifyGallery = await ClaimsHelper.DoesCurrentUserHaveClaimAsync("cd_organisation_id", "ac7f496e-7e36-45de-99e0-de649881fbac");

            try
            {
                // The page number is taken from the query string (for example "/gallery?page=3"
                // gives "3"), because the route has no page segment to bind.
                Uri uri = navigation.ToAbsoluteUri(navigation.Uri);

                var parameters = HttpUtility.ParseQueryString(uri.Query);
                // Get returns null when the key is absent, and the fallback keeps the API URL well
                // formed as "api/gallery?page=1".
                page = parameters.Get("page") ?? "1";

                try
                {
                    // GetFromJsonAsync throws HttpRequestException for a failed status. Other
                    // failures, such as unreadable JSON, fall through to the outer catch.
                    pagedGalleryItems = await http.GetFromJsonAsync<PagedItems<GalleryItemDTO>>("api/gallery?page=" + page);
                }
                catch (HttpRequestException ex)
                {
                    // Messages longer than 250 characters are cut: a 300-character message shows
                    // only its first 250.
                    ToastService.ShowError($"An error occured", $"Error: " + (ex.Message.Length > 250 ? ex.Message.Substring(0, 250) : ex.Message));
                }
            }
            catch (Exception ex)
            {
                // This catches failures in URL parsing or deserialisation and reports them in the
                // same truncated form as request errors.
                ToastService.ShowError($"An error occured", $"Error: " + (ex.Message.Length > 250 ? ex.Message.Substring(0, 250) : ex.Message));
            }
        }

        private void ChangePage(int newPage)
        {
            // The bounds check ignores pages outside 1 to TotalPages; with 3 total pages, a
            // request for page 4 or page 0 does nothing. It reads pagedGalleryItems, which is safe
            // because the pager only exists once data has loaded.
            if (newPage >= 1 && newPage <= pagedGalleryItems.TotalPages)
            {
                // A forced reload is needed because the page number is only read during
                // initialisation; a plain navigation to the same component would keep showing the
                // old page.
                navigation.NavigateTo($"/gallery?page={newPage}", true);
            }
        }

        private void AddGalleryItem()
        {
            // A full reload leaves this page for the new-item route.
            navigation.NavigateTo($"/gallery/new", true);
        }
    }
}
