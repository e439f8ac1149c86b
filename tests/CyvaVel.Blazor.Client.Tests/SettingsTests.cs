/*
 * bUnit tests for the settings page: generating and saving secrets, a refused save, and a failed
 * load. Each test answers GET /api/settings before opening and checks the posted body, toasts and
 * navigation.
 */
using System.Net;
using System.Text.Json;
using Bunit;
using CyvaVel.Blazor.Shared;

namespace CyvaVel.Blazor.Client.Tests;

public class SettingsTests : ClientTestContext
{
    [Fact]
    public void Generated_secrets_are_posted_on_save_and_the_page_goes_home()
    {
        Api.Answer("GET /api/settings", new SettingsItemDTO());
        Api.Answer("POST /api/settings", HttpStatusCode.OK);
        var app = Open("/settings");

        // The buttons exist only after the load, so finding and clicking Generate is retried until
        // it succeeds.
        app.WaitForAssertion(() => app.FindAll("button").Single(b => b.TextContent == "Generate").Click());
        var primary = app.Find("#textarea-primary-secret").GetAttribute("value");
        // Once secrets exist, the button label changes to Regenerate.
        Assert.NotNull(app.FindAll("button").SingleOrDefault(b => b.TextContent == "Regenerate"));
        // Saving posts the current secrets and, on success, navigates to the root.
        app.FindAll("button").Single(b => b.TextContent == "Save").Click();

        app.WaitForAssertion(() => Assert.Equal("http://localhost/", Navigation.Uri));
        var posted = JsonSerializer.Deserialize<SettingsItemDTO>(Api.BodyOf("POST /api/settings"), JsonSerializerOptions.Web);
        Assert.Equal(primary, posted.primarySecret);
        // Each generated secret is base64 of 32 bytes, and the primary and backup are generated
        // separately.
        Assert.Equal(32, Convert.FromBase64String(posted.primarySecret).Length);
        Assert.Equal(32, Convert.FromBase64String(posted.backupSecret).Length);
        Assert.NotEqual(posted.primarySecret, posted.backupSecret);
        Assert.Contains("Saved.", ToastText);
    }

    [Fact]
    public void Refused_save_shows_the_failure_toast_with_the_reason_and_stays()
    {
        Api.Answer("GET /api/settings", new SettingsItemDTO { primarySecret = "p", backupSecret = "b" });
        // The failure answer carries the body "Try later", which the page adds to its failure
        // toast.
        Api.Answer("POST /api/settings", HttpStatusCode.ServiceUnavailable, "Try later");
        var app = Open("/settings");

        app.WaitForAssertion(() => app.FindAll("button").Single(b => b.TextContent == "Save").Click());

        app.WaitForAssertion(() => Assert.Contains("Failed to update the settings", ToastText));
        Assert.Contains("Try later", ToastText);
        Assert.Equal("http://localhost/settings", Navigation.Uri);
    }

    [Fact]
    public void Failed_load_stays_on_the_loading_indicator()
    {
        // A 500 on load leaves the page on its loading status with no buttons.
        Api.Answer("GET /api/settings", HttpStatusCode.InternalServerError);

        var app = Open("/settings");

        // Waits until the GET is recorded, so the check below sees the state after the load
        // attempt.
        app.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Key == "GET /api/settings"));
        Assert.Contains("Loading...", app.Find("[role=status]").TextContent);
        Assert.Empty(app.FindAll("button"));
    }
}
