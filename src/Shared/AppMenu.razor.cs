using EvsaTecDesignLanguage.Blazor.Components.MainMenu;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace CyvaVel.Blazor.Client.Shared;

/// <summary>
/// Side menu rendered as a plain list of NavLinks; sequence numbers must stay unique and stable per
/// position, or the diff will mis-patch the DOM.
/// </summary>
public class AppMenu : ComponentBase, IAppMenu
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "ul");
        __builder.AddAttribute(1, "class", "list-unstyled components");
        __builder.AddMarkupContent(2, "<li class=\"coats-sidenav-menu-heading\">WebHook Information</li>\r\n    ");
        __builder.OpenElement(3, "li");
        __builder.OpenComponent<NavLink>(4);
        __builder.AddComponentParameter(5, "class", "nav-link");
        __builder.AddComponentParameter(6, "href", "/dashboard");
        // NavLinkMatch.All marks a link active only on an exact path match, so a subpage such as a
        // single subscription does not highlight Subscriptions.
        __builder.AddComponentParameter(7, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        // data-qa values are hooks for UI tests; renaming them breaks those selectors.
        __builder.AddComponentParameter(8, "data-qa", "Dashboard-Menu-Button");
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(10, "<span class=\"fa-solid fa-line-chart fa-fw mr-2\" aria-hidden=\"true\"></span> Dashboard\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(11, "\r\n    ");
        __builder.OpenElement(12, "li");
        __builder.OpenComponent<NavLink>(13);
        __builder.AddComponentParameter(14, "class", "nav-link");
        __builder.AddComponentParameter(15, "href", "/subscription");
        __builder.AddComponentParameter(16, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        __builder.AddComponentParameter(17, "data-qa", "Subscriptions-Menu-Button");
        __builder.AddAttribute(18, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(19, "<span class=\"fa-solid fa-project-diagram fa-fw mr-2\" aria-hidden=\"true\"></span> Subscriptions\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(20, "\r\n    ");
        __builder.OpenElement(21, "li");
        __builder.OpenComponent<NavLink>(22);
        __builder.AddComponentParameter(23, "class", "nav-link");
        __builder.AddComponentParameter(24, "href", "/log");
        __builder.AddComponentParameter(25, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        __builder.AddComponentParameter(26, "data-qa", "Logs-Menu-Button");
        __builder.AddAttribute(27, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(28, "<span class=\"fa-solid fa-history fa-fw mr-2\" aria-hidden=\"true\"></span> Logs\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(29, "\r\n    ");
        __builder.OpenElement(30, "li");
        __builder.OpenComponent<NavLink>(31);
        __builder.AddComponentParameter(32, "class", "nav-link");
        __builder.AddComponentParameter(33, "href", "/gallery");
        __builder.AddComponentParameter(34, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        __builder.AddComponentParameter(35, "data-qa", "Gallery-Menu-Button");
        __builder.AddAttribute(36, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(37, "<span class=\"fa-solid fa-sitemap fa-fw mr-2\" aria-hidden=\"true\"></span> Gallery\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(38, "\r\n    ");
        __builder.OpenElement(39, "li");
        __builder.OpenComponent<NavLink>(40);
        __builder.AddComponentParameter(41, "class", "nav-link");
        __builder.AddComponentParameter(42, "href", "/settings");
        __builder.AddComponentParameter(43, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        __builder.AddComponentParameter(44, "data-qa", "Settings-Menu-Button");
        __builder.AddAttribute(45, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(46, "<span class=\"fa-solid fa-cog fa-fw mr-2\" aria-hidden=\"true\"></span> Settings\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(47, "\r\n    ");
        __builder.OpenElement(48, "li");
        __builder.OpenComponent<NavLink>(49);
        // Opens in a new tab so the app keeps its state while the API page is viewed.
        __builder.AddComponentParameter(50, "target", "_blank");
        __builder.AddComponentParameter(51, "class", "nav-link");
        __builder.AddComponentParameter(52, "href", "/swagger");
        __builder.AddComponentParameter(53, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All);
        __builder.AddComponentParameter(54, "data-qa", "DeveloperApi-Menu-Button");
        __builder.AddAttribute(55, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(56, "<span class=\"far fa-file-code fa-fw mr-2\" aria-hidden=\"true\"></span> Developer API\r\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
