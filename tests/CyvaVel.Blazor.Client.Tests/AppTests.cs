/*
 * Checks the router and the layout. It covers the dashboard at both / and /dashboard, the menu
 * links in order, and the not-found message shown inside the layout. It also checks that a visitor
 * who is not signed in is sent to sign-in with a return address.
 */
using Bunit;

namespace CyvaVel.Blazor.Client.Tests;

public class AppTests : ClientTestContext
{
    [Fact]
    public void Dashboard_opens_at_root_and_at_dashboard_inside_the_layout_with_the_menu()
    {
        var app = Open("/");
        Assert.Equal("Dashboard", app.Find("h4").TextContent);
        Assert.NotNull(app.Find("nav [data-qa=Subscriptions-Menu-Button]"));

        Navigation.NavigateTo("/dashboard");
        app.WaitForAssertion(() => Assert.Equal("Dashboard", app.Find("[data-qa=Dashboard-Breadcrumb]").TextContent));
    }

    [Fact]
    public void Menu_links_every_page_and_opens_the_developer_api_in_a_new_tab()
    {
        var app = Open("/");
        var links = app.FindAll("nav ul a");
        // The menu's links are expected in exactly this order, with the developer API last.
        Assert.Equal(new[] { "/dashboard", "/subscription", "/log", "/gallery", "/settings", "/swagger" }, links.Select(a => a.GetAttribute("href")));
        Assert.Equal("_blank", links.Last().GetAttribute("target"));
    }

    [Fact]
    public void Unknown_address_says_so_inside_the_layout()
    {
        var app = Open("/nowhere");
        Assert.Equal("Sorry, there's nothing at this address.", app.Find("main p[role=alert]").TextContent);
        Assert.NotNull(app.Find("nav [data-qa=Gallery-Menu-Button]"));
    }

    [Fact]
    public void Visitor_not_signed_in_is_sent_to_sign_in_and_back()
    {
        // This replaces the signed-in state that the base constructor set up, before anything
        // renders.
        Auth.SetNotAuthorized();
        Open("/gallery?page=2");
        // The return address is the full URI escaped by Uri.EscapeDataString. The characters ':',
        // '/', '?' and '=' become %3A, %2F, %3F and %3D, so the page and its query come back
        // intact.
        Assert.Equal("http://localhost/authentication/login?returnUrl=http%3A%2F%2Flocalhost%2Fgallery%3Fpage%3D2", Navigation.Uri);
    }
}
