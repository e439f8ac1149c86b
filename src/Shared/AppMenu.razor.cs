/*
 * Renders the side navigation as an unstyled list: a static heading followed by six links to the
 * dashboard, subscriptions, logs, gallery, settings and the Swagger developer API. Each link is a
 * NavLink, which adds an active class to its anchor when the current address matches its href. The
 * highlighted item therefore follows navigation without any state in this component. Every item
 * repeats the same block of list element, NavLink parameters and icon-plus-label markup, so adding
 * an item means copying that block with new, unused sequence numbers.
 */
using EvsaTecDesignLanguage.Blazor.Components.MainMenu;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace CyvaVel.Blazor.Client.Shared;

public class AppMenu : ComponentBase, IAppMenu
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position and rise through the method. The renderer
        // uses them to match old and new trees when diffing, so they must not be computed at run
        // time or reused.
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "list-unstyled components");
        // The heading is a plain list item, not a link, so it never takes the active class.
        builder.AddMarkupContent(2, "<li class=\"coats-sidenav-menu-heading\">WebHook Information</li>\r\n    ");
        builder.OpenElement(3, "li");
        builder.OpenComponent<NavLink>(4);
        builder.AddComponentParameter(5, "class", "nav-link");
        builder.AddComponentParameter(6, "href", "/dashboard");
        // NavLinkMatch.All marks a link active only when the whole current address matches. For
        // example, /subscription/5 does not highlight the Subscriptions item, as it would under
        // the Prefix mode.
        builder.AddComponentParameter(7, "Match", NavLinkMatch.All);
        // Here class, href and data-qa are not declared NavLink parameters. They are captured as
        // additional attributes and copied onto the rendered anchor, where href also drives the
        // active check and data-qa gives tests a stable hook.
        builder.AddComponentParameter(8, "data-qa", "Dashboard-Menu-Button");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(10, "<span class=\"fa-solid fa-line-chart fa-fw mr-2\" aria-hidden=\"true\"></span> Dashboard\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        // Whitespace between the list items carries no content.
        builder.AddMarkupContent(11, "\r\n    ");
        builder.OpenElement(12, "li");
        builder.OpenComponent<NavLink>(13);
        builder.AddComponentParameter(14, "class", "nav-link");
        builder.AddComponentParameter(15, "href", "/subscription");
        builder.AddComponentParameter(16, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(17, "data-qa", "Subscriptions-Menu-Button");
        builder.AddAttribute(18, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(19, "<span class=\"fa-solid fa-project-diagram fa-fw mr-2\" aria-hidden=\"true\"></span> Subscriptions\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(20, "\r\n    ");
        builder.OpenElement(21, "li");
        builder.OpenComponent<NavLink>(22);
        builder.AddComponentParameter(23, "class", "nav-link");
        builder.AddComponentParameter(24, "href", "/log");
        builder.AddComponentParameter(25, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(26, "data-qa", "Logs-Menu-Button");
        builder.AddAttribute(27, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(28, "<span class=\"fa-solid fa-history fa-fw mr-2\" aria-hidden=\"true\"></span> Logs\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(29, "\r\n    ");
        builder.OpenElement(30, "li");
        builder.OpenComponent<NavLink>(31);
        builder.AddComponentParameter(32, "class", "nav-link");
        builder.AddComponentParameter(33, "href", "/gallery");
        builder.AddComponentParameter(34, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(35, "data-qa", "Gallery-Menu-Button");
        builder.AddAttribute(36, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(37, "<span class=\"fa-solid fa-sitemap fa-fw mr-2\" aria-hidden=\"true\"></span> Gallery\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(38, "\r\n    ");
        builder.OpenElement(39, "li");
        builder.OpenComponent<NavLink>(40);
        builder.AddComponentParameter(41, "class", "nav-link");
        builder.AddComponentParameter(42, "href", "/settings");
        builder.AddComponentParameter(43, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(44, "data-qa", "Settings-Menu-Button");
        builder.AddAttribute(45, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(46, "<span class=\"fa-solid fa-cog fa-fw mr-2\" aria-hidden=\"true\"></span> Settings\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(47, "\r\n    ");
        builder.OpenElement(48, "li");
        builder.OpenComponent<NavLink>(49);
        // Opens the API documentation in a new tab and leaves the app in place; target reaches the
        // anchor through the same attribute forwarding as data-qa.
        builder.AddComponentParameter(50, "target", "_blank");
        builder.AddComponentParameter(51, "class", "nav-link");
        builder.AddComponentParameter(52, "href", "/swagger");
        builder.AddComponentParameter(53, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(54, "data-qa", "DeveloperApi-Menu-Button");
        builder.AddAttribute(55, "ChildContent", (RenderFragment)((linkBuilder) => {
            linkBuilder.AddMarkupContent(56, "<span class=\"far fa-file-code fa-fw mr-2\" aria-hidden=\"true\"></span> Developer API\r\n        ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
