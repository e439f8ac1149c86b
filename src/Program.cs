/*
 * Starts the WebAssembly client. It mounts the App, the head outlet and one toast host into the
 * page. It then registers the HTTP client, toasts, authorization, the profile client, and the
 * settings-driven sign-in, user and organisation services that the pages inject. Last, it names
 * the menu component for the layout.
 */
using Blazored.Toast;
using CyvaVel.Blazor.Client;
using CyvaVel.Blazor.Client.Helpers;
using CyvaVel.Blazor.Client.Shared;
using CyvaVel.Blazor.Server.Sdk;
using EvsaTecDesignLanguage.Blazor.Components.MainMenu;
using EvsaTecDesignLanguage.Blazor.Services.Organisation;
using EvsaTecDesignLanguage.Blazor.Services.User;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using StandIns;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");
// Rendered once beside the app, so toasts show on every page.
builder.RootComponents.Add<BlazoredToasts>("#toasts");

// The pages call relative api/... addresses on the server that hosts the client.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
// This also registers IHttpClientFactory beside the scoped HttpClient above. Clients made by the
// factory have no base address, so they need absolute URLs.
builder.Services.AddHttpClient();
builder.Services.AddBlazoredToast();
builder.Services.AddScoped<ClaimsHelper>();
builder.Services.AddAuthorizationCore();
// Sign-in comes from the SignIn section of the client's settings. An empty or missing
// SignIn:UserName leaves the visitor signed out.
builder.Services.AddScoped<AuthenticationStateProvider, ConfiguredAuthenticationStateProvider>();
builder.Services.AddScoped<IUserService, ConfiguredUserService>();
builder.Services.AddScoped<IOrganisationService, ConfiguredOrganisationService>();
builder.Services.AddScoped<IProfileClient, StandInProfileClient>();
builder.Services.AddAppMenu<AppMenu>();

await builder.Build().RunAsync();
