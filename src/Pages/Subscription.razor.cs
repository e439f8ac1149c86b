/*
 * Authorized page at /subscription that lists the organisation's webhook subscriptions one page at
 * a time. OnInitializedAsync reads the page number from the query string, fetches that page from
 * the API and stores it in SubscriptionList. Until then, BuildRenderTree shows a loading
 * indicator. After that it shows a header with an add button, then a table or an empty-list
 * message, then a notes block. Each part is written by a helper method into the same builder.
 * Paging and adding both navigate with a full reload, so the page starts over and fetches again
 * from the new address.
 */
using EvsaTecDesignLanguage.Blazor.Components.Shared;
using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Web;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/subscription")]
    public class Subscription : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on elements built here. The same literal also appears
        /// inside the markup strings, so scoped CSS matches both; changing it here means changing
        /// those strings as well.
        /// </summary>
        private const string CssScope = "b-a3tsnt37zk";

        [Inject]
        private HttpClient http { get; set; } = default!;

        [Inject]
        private NavigationManager navigation { get; set; } = default!;

        /// <summary>
        /// OnInitializedAsync overwrites this default and any value passed in with the query-string
        /// value. The text is sent to the API as it stands.
        /// </summary>
        [Parameter]
        public string page { get; set; } = "1";
        /// <summary>
        /// Feeds the pager's Page parameter, while the API request uses the raw page text.
        /// </summary>
        public int pageNumber
        {
            get
            {
                // Non-numeric text such as "abc", or a number beyond int range, falls back to 1,
                // as this is read while rendering.
                return int.TryParse(page, out var number) ? number : 1;
            }
        }

        /// <summary>
        /// Null until the fetch completes. It stays null if the fetch fails, which keeps the
        /// loading indicator on screen.
        /// </summary>
        private PagedItems<SubscriptionItemDTO> SubscriptionList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The breadcrumb is written whatever the loading state. Sequence numbers here and in
            // the helpers are fixed literals, which the renderer uses to match frames between
            // renders.
            builder.AddMarkupContent(0, "<nav aria-label=\"breadcrumb\" class=\"full-width\" b-a3tsnt37zk><ol class=\"breadcrumb m-0 pl-5\" b-a3tsnt37zk><li class=\"breadcrumb-item\" b-a3tsnt37zk><a href data-qa=\"Home-Breadcrumb\" b-a3tsnt37zk>Home</a></li>\r\n        <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"Subscriptions-Breadcrumb\" b-a3tsnt37zk>Subscriptions</li></ol></nav>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mt-4");
            builder.AddAttribute(3, "style", "overflow:auto");
            builder.AddAttribute(4, CssScope);

            if (SubscriptionList == null)
            {
                builder.OpenComponent<Loading>(5);
                builder.CloseComponent();
            }
            else
            {
                RenderHeader(builder);

                // An empty Items list still shows the header and notes, with a message in place of
                // the table.
                if (SubscriptionList.Items.Count > 0)
                {
                    RenderTable(builder, SubscriptionList);
                }
                else
                {
                    builder.AddMarkupContent(6, "<div class=\"no-records\" b-a3tsnt37zk><p b-a3tsnt37zk>No records found.</p></div>");
                }

                RenderNotes(builder);
            }

            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex;justify-content: space-between;align-items: center;");
            builder.AddAttribute(2, CssScope);
            builder.AddMarkupContent(3, "<div b-a3tsnt37zk><h4 class=\"card-title\" b-a3tsnt37zk>Your Organisation's WebHook Subscriptions</h4>\r\n                <small class=\"form-text text-muted\" style=\"margin-bottom:10px;\" b-a3tsnt37zk>\r\n                    Manage your organisations webhook subscriptions here.\r\n                </small></div>\r\n            ");

            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "class", "btn btn-primary");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItem));
            builder.AddAttribute(7, "data-qa", "AddItem-Button");
            builder.AddAttribute(8, "style", "color: #fff; max-height: 34px");
            builder.AddAttribute(9, "title", "Add an new subscription");
            builder.AddAttribute(10, CssScope);
            builder.AddMarkupContent(11, "<i class=\"fa fa-plus\" aria-hidden=\"true\" b-a3tsnt37zk></i>");
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderTable(RenderTreeBuilder builder, PagedItems<SubscriptionItemDTO> list)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "table-responsive");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "id", "dataTable_wrapper");
            builder.AddAttribute(5, "class", "dataTables_wrapper no-footer");
            builder.AddAttribute(6, CssScope);

            builder.OpenElement(7, "table");
            builder.AddAttribute(8, "id", "dataTable");
            builder.AddAttribute(9, "class", "display table table-striped dataTable no-footer");
            builder.AddAttribute(10, "role", "grid");
            builder.AddAttribute(11, "aria-describedby", "dataTable_info");
            builder.AddAttribute(12, CssScope);
            builder.AddMarkupContent(13, "<thead b-a3tsnt37zk><tr role=\"row\" b-a3tsnt37zk><th tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-label=\"Name: activate to sort column descending\" b-a3tsnt37zk>Subscription Name</th>\r\n                                <th tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-label=\"System: activate to sort column ascending\" style=\"width:20%\" b-a3tsnt37zk>System</th>\r\n                                <th tabindex=\"0\" aria-controls=\"dataTable\" rowspan=\"1\" colspan=\"1\" aria-label=\"Subs: activate to sort column ascending\" style=\"width:10%\" b-a3tsnt37zk>Enabled</th></tr></thead>\r\n                        ");

            builder.OpenElement(14, "tbody");
            builder.AddAttribute(15, CssScope);
            // Writes one row per item, in the order the API returned them.
            foreach (var item in list.Items)
            {
                RenderRow(builder, item);
            }
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(16, "\r\n\r\n                    ");
            // The pager gets ChangePage as its PageChanged callback and the parsed pageNumber as
            // Page. The totals come straight from the response.
            builder.OpenComponent<UIPageInformation>(17);
            builder.AddComponentParameter(18, "PageChanged", EventCallback.Factory.Create<int>(this, ChangePage));
            builder.AddComponentParameter(19, "Page", pageNumber);
            builder.AddComponentParameter(20, "PageSize", 7);
            builder.AddComponentParameter(21, "TotalItems", list.TotalItems);
            builder.AddComponentParameter(22, "TotalPages", list.TotalPages);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderRow(RenderTreeBuilder builder, SubscriptionItemDTO item)
        {
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "role", "row");
            builder.AddAttribute(2, "class", "odd");
            builder.AddAttribute(3, CssScope);

            builder.OpenElement(4, "td");
            builder.AddAttribute(5, "class", "sorting_1");
            builder.AddAttribute(6, CssScope);
            builder.OpenElement(7, "strong");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "a");
            // Each name links to that subscription's own page by id.
            builder.AddAttribute(10, "href", "/subscription/" + item.id);
            builder.AddAttribute(11, "target", "_self");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, item.name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n                                        <br b-a3tsnt37zk>\r\n                                        ");
            builder.OpenElement(15, "textarea");
            builder.AddAttribute(16, "class", "limited-text");
            builder.AddAttribute(17, "rows", "2");
            builder.AddAttribute(18, CssScope);
            builder.AddContent(19, item.description);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(20, "\r\n                                    ");
            builder.OpenElement(21, "td");
            builder.AddAttribute(22, CssScope);
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "badge badge-pill badge-primary");
            builder.AddAttribute(25, CssScope);
            // The second column shows the webhook's system as a badge above the webhook's name.
            builder.AddContent(26, item.webHook.system);
            builder.CloseElement();
            builder.AddMarkupContent(27, "<br b-a3tsnt37zk>");
            builder.AddContent(28, item.webHook.name);
            builder.CloseElement();

            builder.AddMarkupContent(29, "\r\n                                    ");
            builder.OpenElement(30, "td");
            builder.AddAttribute(31, CssScope);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "on-off-toggle");
            builder.AddAttribute(34, CssScope);
            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "type", "button");
            // The toggle only mirrors item.enabled: the "active" class and aria-pressed follow it.
            // The valueless disabled attribute below keeps it from being clicked here.
            builder.AddAttribute(37, "class", "btn btn-sm btn-toggle " + (item.enabled ? "active" : ""));
            builder.AddAttribute(38, "data-toggle", "button");
            builder.AddAttribute(39, "aria-pressed", item.enabled ? "true" : "false");
            builder.AddAttribute(40, "autocomplete", "off");
            builder.AddAttribute(41, "disabled");
            builder.AddAttribute(42, CssScope);
            builder.AddMarkupContent(43, "<div class=\"handle\" b-a3tsnt37zk></div>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderNotes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UINotesBlock>(0);
            // Each RenderFragment lambda gets its own builder, so the sequence numbers inside it
            // belong to that fragment.
            builder.AddAttribute(1, "Heading", (RenderFragment)(heading =>
            {
                heading.AddContent(2, "Notes :");
            }));
            builder.AddAttribute(3, "BodyContent", (RenderFragment)(body =>
            {
                body.AddMarkupContent(4, "<p b-a3tsnt37zk>\r\n                    The following list comprises webhook subscriptions configured by your organization for EvsaTec application events.\r\n                    EvsaTec's infrastructure will make three (3) attempts to deliver the payload to your designated endpoint.\r\n                    The process is considered successful upon receiving an HTTP 200 response from your system. In case of three consecutive\r\n                    failures, we will log the failure (available in the logs) and the event will not be available for resending.\r\n                    If we observe repeated failures to your endpoint, the system will back off and disable the webhook until a successful\r\n                    manual test is performed. We believe this practice ensures optimal sequencing of our infrastructure\r\n                </p>");
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The query comes from the absolute current address, so "?page=3" gives "3". With
                // no page key, the default "1" is used.
                var query = HttpUtility.ParseQueryString(navigation.ToAbsoluteUri(navigation.Uri).Query);
                page = query.Get("page") ?? "1";

                try
                {
                    // The page text goes into the API query unchanged. PagedItems supplies Items,
                    // TotalItems and TotalPages for rendering.
                    SubscriptionList = await http.GetFromJsonAsync<PagedItems<SubscriptionItemDTO>>($"api/subscription?page={page}");
                }
                catch (HttpRequestException httpEx)
                {
                    // An HTTP failure is only written to the console, which leaves
                    // SubscriptionList null.
                    Console.WriteLine($"HTTP request error: {httpEx.Message}");
                }
            }
            catch (Exception ex)
            {
                // Any other exception is also only written to the console. An example is a
                // response body that cannot be read as the expected JSON.
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        private void ChangePage(int newPage)
        {
            // Pages outside 1 to TotalPages are ignored: with TotalPages 4, a request for 0 or 5
            // does nothing, while 3 navigates. The pager renders only with the table, so
            // SubscriptionList is loaded whenever this runs from it.
            if (newPage >= 1 && newPage <= SubscriptionList.TotalPages)
            {
                // forceLoad true reloads the whole page, so OnInitializedAsync runs again and
                // reads the new query.
                navigation.NavigateTo($"/subscription?page={newPage}", true);
            }
        }

        private void AddItem()
        {
            // This is also a full reload, so the new-subscription route starts fresh.
            navigation.NavigateTo($"/subscription/new", true);
        }
    }
}
