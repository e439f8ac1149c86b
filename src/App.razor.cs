/*
 * Sets up the app's routing shell: an authentication state cascade wraps a router that scans this
 * assembly for routable components. A matched route renders through AuthorizeRouteView inside the
 * Layout type. Anonymous users are sent to the login redirect, and signed-in users who lack access
 * see an alert. Focus then moves to the page's first h1. An unmatched address gets a "Not found"
 * title and a message inside the same Layout.
 */
using System.Reflection;
using EvsaTecDesignLanguage.Blazor.Components.Layout;
using CyvaVel.Blazor.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client;

public class App : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Must stay outermost so AuthorizeRouteView and the NotAuthorized fragment below receive
        // the current AuthenticationState as a cascading value.
        builder.OpenComponent<CascadingAuthenticationState>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)((routerBuilder) => {
            routerBuilder.OpenComponent<Router>(2);
            routerBuilder.AddComponentParameter(3, "AppAssembly", typeof(App).Assembly);
            routerBuilder.AddAttribute(4, "Found", (RenderFragment<RouteData>)((routeData) => (foundBuilder) => {
                foundBuilder.OpenComponent<AuthorizeRouteView>(5);
                foundBuilder.AddComponentParameter(6, "RouteData", routeData);
                foundBuilder.AddComponentParameter(7, "DefaultLayout", typeof(Layout));
                foundBuilder.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (notAuthorizedBuilder) => {
                    // A null Identity counts as signed out, since null and false both fail this
                    // check, so only a user who is definitely authenticated sees the alert instead
                    // of a redirect.
                    if (context.User.Identity?.IsAuthenticated != true)
                    {
                        notAuthorizedBuilder.OpenComponent<Shared.RedirectToLogin>(9);
                        notAuthorizedBuilder.CloseComponent();
                    }
                    else
                    {
                        notAuthorizedBuilder.AddMarkupContent(10, "<p role=\"alert\">You are not authorized to access this resource.</p>");
                    }
                }));
                foundBuilder.CloseComponent();
                foundBuilder.AddMarkupContent(11, "\r\n            ");
                foundBuilder.OpenComponent<FocusOnNavigate>(12);
                foundBuilder.AddComponentParameter(13, "RouteData", routeData);
                // After each navigation, focus moves to the first element matching this CSS
                // selector; if a page has no h1, nothing receives this focus.
                foundBuilder.AddComponentParameter(14, "Selector", "h1");
                foundBuilder.CloseComponent();
            }));
            routerBuilder.AddAttribute(15, "NotFound", (RenderFragment)((notFoundBuilder) => {
                notFoundBuilder.OpenComponent<PageTitle>(16);
                notFoundBuilder.AddAttribute(17, "ChildContent", (RenderFragment)((titleBuilder) => {
                    titleBuilder.AddContent(18, "Not found");
                }));
                notFoundBuilder.CloseComponent();
                notFoundBuilder.AddMarkupContent(19, "\r\n            ");
                notFoundBuilder.OpenComponent<LayoutView>(20);
                notFoundBuilder.AddComponentParameter(21, "Layout", typeof(Layout));
                notFoundBuilder.AddAttribute(22, "ChildContent", (RenderFragment)((layoutBuilder) => {
                    layoutBuilder.AddMarkupContent(23, "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>");
                }));
                notFoundBuilder.CloseComponent();
            }));
            routerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
