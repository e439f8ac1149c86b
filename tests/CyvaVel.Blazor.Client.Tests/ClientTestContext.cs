/*
 * Builds the host that every client test renders in. The services are registered as Program.cs
 * registers them, and configuration comes from an in-memory dictionary. Every HTTP call goes to a
 * single FakeApi, which records each request and replays the answers that were set. Open renders a
 * fresh toast host, moves the navigation manager to the address and renders App, so the router
 * picks the page. FakeApi first matches a request by its path and query, then by its path alone,
 * and otherwise answers 404.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Blazored.Toast;
using Bunit;
using Bunit.TestDoubles;
using CyvaVel.Blazor.Client;
using CyvaVel.Blazor.Client.Helpers;
using CyvaVel.Blazor.Client.Shared;
using CyvaVel.Blazor.Server.Sdk;
using EvsaTecDesignLanguage.Blazor.Components.MainMenu;
using EvsaTecDesignLanguage.Blazor.Services.Organisation;
using EvsaTecDesignLanguage.Blazor.Services.User;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace CyvaVel.Blazor.Client.Tests;

/// <summary>
/// The client's services as Program.cs registers them, with the server answered by <see cref="FakeApi"/>
/// and the visitor signed in as a member of the organisation that keeps the gallery.
/// </summary>
public abstract class ClientTestContext : BunitContext
{
    protected const string GalleryOrganisation = "ac7f496e-7e36-45de-99e0-de649881fbac";

    protected FakeApi Api { get; } = new FakeApi();
    protected BunitAuthorizationContext Auth { get; }
    protected IRenderedComponent<BlazoredToasts> Toasts { get; private set; }
    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// The configuration singleton is built from Settings when it is first resolved. A test must
    /// change Settings before its first render.
    /// </summary>
    protected Dictionary<string, string> Settings { get; } = new()
    {
        ["User:Id"] = "user-1",
        ["Organisation:Id"] = GalleryOrganisation,
        ["Organisation:Name"] = "Example Organisation",
        ["Organisation:Description"] = "Keeps the gallery",
        ["About:IpAddressUrl"] = "http://localhost/api/ipaddress",
        ["About:DownloadTestUrl"] = "http://localhost/v1/images/bg.png",
    };

    protected ClientTestContext()
    {
        // Loose mode gives a default result for any JS call that was not set up, so pages that
        // call the browser still render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Auth = AddAuthorization();
        // Every test starts signed in, with the gallery organisation's id as its
        // cd_organisation_id claim. A test can call SignIn again to switch organisation.
        SignIn(GalleryOrganisation);

        Services.AddSingleton<IConfiguration>(_ => new ConfigurationBuilder().AddInMemoryCollection(Settings).Build());
        Services.AddScoped(_ => new HttpClient(Api) { BaseAddress = new Uri("http://localhost/") });
        Services.AddHttpClient(Options.DefaultName).ConfigurePrimaryHttpMessageHandler(() => Api);
        Services.AddBlazoredToast();
        Services.AddScoped<ClaimsHelper>();
        Services.AddScoped<IUserService, ConfiguredUserService>();
        Services.AddScoped<IOrganisationService, ConfiguredOrganisationService>();
        Services.AddScoped<IProfileClient, StandInProfileClient>();
        Services.AddAppMenu<AppMenu>();
    }

    protected void SignIn(string organisationId)
    {
        Auth.SetAuthorized("Jane Doe");
        Auth.SetClaims(new Claim("cd_organisation_id", organisationId));
    }

    /// <summary>Opens an address as the browser would: the App's router picks the page.</summary>
    protected IRenderedComponent<App> Open(string url)
    {
        // The toast host is rendered before App, so toasts raised during the page's first render
        // already appear in ToastText.
        Toasts = Render<BlazoredToasts>();
        Navigation.NavigateTo(url);
        return Render<App>();
    }

    protected string ToastText => Toasts.Markup;
}

/// <summary>
/// Answers the client's HTTP calls from set responses, keyed "METHOD path?query" or "METHOD path",
/// and keeps every request it got; anything else is 404.
/// </summary>
public class FakeApi : HttpMessageHandler
{
    /// <summary>
    /// Each answer is stored as a factory, so every matching request gets its own response object.
    /// </summary>
    private readonly Dictionary<string, Func<HttpResponseMessage>> _responses = new();

    public List<(string Key, string Body)> Requests { get; } = new();

    public void Answer(string key, object json) =>
        _responses[key] = () => new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(json) };

    public void Answer(string key, HttpStatusCode status, string reasonPhrase = null) =>
        _responses[key] = () => new HttpResponseMessage(status) { ReasonPhrase = reasonPhrase };

    public void Answer(string key, HttpContent content) =>
        _responses[key] = () => new HttpResponseMessage(HttpStatusCode.OK) { Content = content };

    /// <summary>
    /// Throws InvalidOperationException if no request with that key was recorded.
    /// </summary>
    public string BodyOf(string key) => Requests.Last(r => r.Key == key).Body;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var key = $"{request.Method} {request.RequestUri.PathAndQuery}";
        // The body is recorded before matching, so BodyOf shows what a page sent even when the
        // answer was 404.
        Requests.Add((key, request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
        // For example, "GET /v1/images/bg.png?nocache=5" misses the exact key and falls back to
        // the key "GET /v1/images/bg.png".
        if (_responses.TryGetValue(key, out var answer) || _responses.TryGetValue($"{request.Method} {request.RequestUri.AbsolutePath}", out answer))
        {
            return answer();
        }
        return new HttpResponseMessage(HttpStatusCode.NotFound);
    }
}
