using System.Reflection;
using EvsaTecDesignLanguage.Blazor.Components.Layout;
using CyvaVel.Blazor.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client;

/// <summary>
/// Root component: wraps the router in the cascading authentication state so every routed page and
/// AuthorizeRouteView can read the current user.
/// </summary>
public class App : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CascadingAuthenticationState>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Router>(2);
            __builder2.AddComponentParameter(3, "AppAssembly", typeof(App).Assembly);
            __builder2.AddAttribute(4, "Found", (RenderFragment<RouteData>)((routeData) => (__builder3) => {
                __builder3.OpenComponent<AuthorizeRouteView>(5);
                __builder3.AddComponentParameter(6, "RouteData", routeData);
                __builder3.AddComponentParameter(7, "DefaultLayout", typeof(Layout));
                __builder3.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (__builder4) => {
                    // Not signed in goes to the login page; a signed-in user who lacks the policy
                    // gets an inline message instead, so no redirect loop to login occurs.
                    if (context.User.Identity?.IsAuthenticated != true)
                    {
                        __builder4.OpenComponent<Shared.RedirectToLogin>(9);
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.AddMarkupContent(10, "<p role=\"alert\">You are not authorized to access this resource.</p>");
                    }
                }));
                __builder3.CloseComponent();
                // Whitespace markup only keeps rendered spacing; it carries no behaviour.
                __builder3.AddMarkupContent(11, "\r\n            ");
                __builder3.OpenComponent<FocusOnNavigate>(12);
                __builder3.AddComponentParameter(13, "RouteData", routeData);
                // After each navigation, focus moves to the first h1 so screen readers announce
                // the new page.
                __builder3.AddComponentParameter(14, "Selector", "h1");
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(15, "NotFound", (RenderFragment)((__builder3) => {
                __builder3.OpenComponent<PageTitle>(16);
                __builder3.AddAttribute(17, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.AddContent(18, "Not found");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(19, "\r\n            ");
                // Unknown addresses still render inside the shared Layout, so the menu stays
                // available.
                __builder3.OpenComponent<LayoutView>(20);
                __builder3.AddComponentParameter(21, "Layout", typeof(Layout));
                __builder3.AddAttribute(22, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.AddMarkupContent(23, "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
