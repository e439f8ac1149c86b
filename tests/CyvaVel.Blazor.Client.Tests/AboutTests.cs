/*
 * Renders the About page through the router. The browser functions and server addresses it uses
 * are answered with fixed values, and the test checks every table row against them. The second
 * test leaves the page while it is still loading. It then checks that no handler stays attached to
 * the organisation service's change event.
 */
using Bunit;
using CyvaVel.Blazor.Client.Pages;
using EvsaTecDesignLanguage.Blazor.Services.Organisation;
using EvsaTecDiscovery.Types;
using Microsoft.Extensions.DependencyInjection;

namespace CyvaVel.Blazor.Client.Tests;

public class AboutTests : ClientTestContext
{
    [Fact]
    public void About_lists_version_browser_network_user_claims_and_organisation()
    {
        JSInterop.Setup<string>("getBrowserLanguage").SetResult("en-GB");
        JSInterop.Setup<string>("getTimezone").SetResult("Europe/London");
        Api.Answer("GET /api/ipaddress", new StringContent("127.0.0.1"));
        // The download-speed row must parse to a number above zero, so the test image gets a
        // 100,000-byte body.
        Api.Answer("GET /v1/images/bg.png", new ByteArrayContent(new byte[100_000]));

        var app = Open("/about");

        app.WaitForAssertion(() => Assert.Contains("Organisation Description", app.Markup));
        // CRLF breaks and outer spaces are removed so that StartsWith and EndsWith can match a
        // row's label and value.
        var rows = app.FindAll("tr").Select(r => r.TextContent.Replace("\r\n", "").Trim()).ToList();
        Assert.Contains(rows, r => r.StartsWith("Software Version") && r.Contains(typeof(About).Assembly.GetName().Version.ToString()));
        Assert.Contains(rows, r => r.StartsWith("Browser Language") && r.EndsWith("en-GB"));
        Assert.Contains(rows, r => r.StartsWith("Browser Timezone") && r.EndsWith("Europe/London"));
        Assert.Contains(rows, r => r.StartsWith("Your IP Address") && r.EndsWith("127.0.0.1"));
        // The range cuts off the label and the " Mbps" suffix. For example, "Download speed 12.5
        // Mbps" gives " 12.5", which double.Parse accepts.
        Assert.True(double.Parse(rows.Single(r => r.StartsWith("Download speed"))["Download speed".Length..^" Mbps".Length]) > 0);
        Assert.Contains(rows, r => r.StartsWith("User Id") && r.EndsWith("user-1"));
        Assert.Contains(rows, r => r.StartsWith("Security Claim cd_organisation_id") && r.EndsWith(GalleryOrganisation));
        Assert.Contains(rows, r => r.StartsWith("Organisation Name") && r.EndsWith("Example Organisation"));
        Assert.Contains(rows, r => r.StartsWith("Organisation Description") && r.EndsWith("Keeps the gallery"));
        // The image request carries a nocache query. FakeApi still answers it through the
        // path-only key set above.
        Assert.Contains("GET /v1/images/bg.png?nocache=", Api.Requests.Last().Key);
    }

    [Fact]
    public void Leaving_about_while_it_still_loads_leaves_no_listener_behind()
    {
        // The language call stays pending, so About is still loading when the test navigates away.
        var language = JSInterop.Setup<string>("getBrowserLanguage");
        Api.Answer("GET /api/ipaddress", new StringContent("127.0.0.1"));
        Api.Answer("GET /v1/images/bg.png", new ByteArrayContent(new byte[100]));
        var organisation = new ListenedOrganisationService();
        Services.AddScoped<IOrganisationService>(_ => organisation);

        var app = Open("/about");
        Navigation.NavigateTo("/dashboard");
        app.WaitForAssertion(() => Assert.NotNull(app.Find("[data-qa=Dashboard-Breadcrumb]")));
        // Releasing the language only now lets About finish loading after the page has been left.
        language.SetResult("en-GB");

        // The image request marks the end of the load. After it, no listener may remain.
        app.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Key.StartsWith("GET /v1/images/bg.png")));
        Assert.False(organisation.Listened);
    }

    private class ListenedOrganisationService : IOrganisationService
    {
        public DiscoveryOrganisation OrganisationViewModel => new();
        public event Action OnDataChanged;
        /// <summary>
        /// An event declared like a field is null while no handler is attached, so this reads true
        /// only while one remains.
        /// </summary>
        public bool Listened => OnDataChanged != null;
    }
}
