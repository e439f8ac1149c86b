/*
 * Renders an authorised About page listing build information and facts about the signed-in user.
 * It shows the browser language and timezone read through JavaScript interop, and the public IP
 * address and a measured download speed fetched over HTTP. It also shows the user's security
 * claims and the user and organisation records taken from two shared services. OnInitializedAsync
 * gathers these one after another, and BuildRenderTree shows a loading component until the claims
 * are in. The component subscribes to change events on both services so later updates redraw the
 * page, and Dispose removes those subscriptions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Claims;
using System.Threading.Tasks;

using EvsaTecDesignLanguage.Blazor.Components.Shared;
using EvsaTecDesignLanguage.Blazor.Services.Organisation;
using EvsaTecDesignLanguage.Blazor.Services.User;
using EvsaTecDiscovery.Types;

using CyvaVel.Blazor.Server.Sdk;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/about")]
	public class About : ComponentBase, IDisposable
	{
		[Inject] private IJSRuntime JSRuntime { get; set; }
		[Inject] IHttpClientFactory HttpClientFactory { get; set; }
		/// <summary>
		/// This injected client is replaced at the start of OnInitializedAsync by one from the
		/// factory, so the IP lookup and the speed test both go through the factory-created client.
		/// </summary>
		[Inject] HttpClient HttpClient { get; set; }
		[Inject] IProfileClient ProfileClient { get; set; }
		[Inject] IUserService _UserService { get; set; }
		[Inject] IOrganisationService _OrganisationService { get; set; }
		[Inject] AuthenticationStateProvider Auth { get; set; }
		[Inject] IConfiguration Configuration { get; set; }

		/// <summary>
		/// Doubles as the ready flag: BuildRenderTree shows only the loading component while this
		/// is null, and it is set right after the first await in OnInitializedAsync.
		/// </summary>
		private Claim[] ClaimsArray;

		/// <summary>
		/// Null until the end of OnInitializedAsync or the first service change event; the render
		/// skips the matching rows while null.
		/// </summary>
		private DiscoveryOrganisation Organisation;
		private DiscoveryUser User;

		/// <summary>
		/// Results of RunDownloadSpeedTest: Duration is in seconds, DownloadSize in bytes, and
		/// SpeedMbps is the rounded megabits per second shown on the page.
		/// </summary>
		private double Duration { get; set; }
		private long DownloadSize { get; set; }
		private double SpeedMbps { get; set; }
		private bool ResultsAvailable { get; set; }

		/// <summary>
		/// Set during OnInitializedAsync: the IP address is the response body of the configured URL
		/// used as-is, and the other two come from the JavaScript functions getBrowserLanguage and
		/// getTimezone.
		/// </summary>
		private string userIpAddress;
		private string browserLanguage;
		private string timezone;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Returning early keeps every table out of the tree until the claims are known, so the
			// rows below can read ClaimsArray without a null check.
			if (ClaimsArray == null)
			{
				builder.OpenComponent<Loading>(0);
				builder.CloseComponent();
				return;
			}

			builder.AddMarkupContent(1, "<nav aria-label=\"breadcrumb\" class=\"full-width\"><ol class=\"breadcrumb m-0 pl-5\"><li class=\"breadcrumb-item\"><a href data-qa=\"Home-Breadcrumb\">Home</a></li>\r\n            <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"About-Breadcrumb\">About</li></ol></nav>");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "m-4");
			builder.AddAttribute(4, "style", "overflow:auto");
			builder.AddMarkupContent(5, "<h2>About this application</h2>\r\n\r\n        ");

			// Application information
			builder.OpenElement(6, "table");
			builder.AddAttribute(7, "class", "table table-striped");
			builder.AddMarkupContent(8, "<thead><tr><th scope=\"col\" width=\"50%\" nowrap>Application Information</th>\r\n                    <th scope=\"col\" nowrap></th></tr></thead>\r\n            ");
			builder.OpenElement(9, "tbody");
			builder.AddMarkupContent(10, "<tr><td>Application Name</td>\r\n                    <td>WebHooks</td></tr>\r\n                ");
			builder.AddMarkupContent(11, "<tr><td>Application URL</td>\r\n                    <td><a href=\"https://webhooks.example\"></a>https://webhooks.example</td></tr>\r\n                ");
			builder.OpenElement(12, "tr");
			builder.AddMarkupContent(13, "<td>Software Version</td>\r\n                    ");
			builder.OpenElement(14, "td");
			// Reads the version of the assembly that holds this component.
			builder.AddContent(15, Assembly.GetExecutingAssembly().GetName().Version.ToString());
			builder.AddContent(16, ";");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(17, "\r\n                ");
			builder.AddMarkupContent(18, "<tr><td>Installed</td>\r\n                    <td>1 Nov 2023 (ADoe)</td></tr>");
			builder.CloseElement();
			builder.CloseElement();

			builder.AddMarkupContent(19, "\r\n\r\n        <div id=\"spacer\" class=\"mt-5\"></div>\r\n\r\n        ");
			builder.AddMarkupContent(20, "<h2>About you</h2>\r\n\r\n        ");

			// User information
			builder.OpenElement(21, "table");
			builder.AddAttribute(22, "class", "table table-striped");
			builder.AddAttribute(23, "aria-label", "All Claims allocated to user from the Server.");
			builder.AddMarkupContent(24, "<thead><tr><th scope=\"col\" width=\"50%\" nowrap>Info Type</th>\r\n                    <th scope=\"col\" nowrap>value</th></tr></thead>\r\n            ");
			builder.OpenElement(25, "tbody");

			builder.OpenElement(26, "tr");
			builder.AddMarkupContent(27, "<td>Browser Language</td>\r\n                    ");
			builder.OpenElement(28, "td");
			builder.AddContent(29, browserLanguage);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(30, "\r\n                ");

			builder.OpenElement(31, "tr");
			builder.AddMarkupContent(32, "<td>Browser Timezone</td>\r\n                    ");
			builder.OpenElement(33, "td");
			builder.AddContent(34, timezone);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(35, "\r\n                ");

			builder.OpenElement(36, "tr");
			builder.AddMarkupContent(37, "<td>Your IP Address</td>\r\n                    ");
			builder.OpenElement(38, "td");
			builder.AddContent(39, userIpAddress);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(40, "\r\n                ");

			builder.OpenElement(41, "tr");
			builder.AddMarkupContent(42, "<td>Download speed</td>\r\n                    ");
			builder.OpenElement(43, "td");
			builder.OpenElement(44, "span");
			// The value is rounded to two decimals in RunDownloadSpeedTest and holds 0 until the
			// test has finished.
			builder.AddContent(45, SpeedMbps);
			builder.CloseElement();
			builder.AddMarkupContent(46, "\r\n                        ");
			builder.AddMarkupContent(47, "<span> Mbps</span>");
			builder.CloseElement();
			builder.CloseElement();

			// After initialisation this is never null, because OnInitializedAsync and
			// OnUserRefresh fall back to a new DiscoveryUser; the row then shows whatever that
			// fresh object holds.
			if (User != null)
			{
				builder.OpenElement(48, "tr");
				builder.AddMarkupContent(49, "<td>User Id</td>\r\n                        ");
				builder.OpenElement(50, "td");
				builder.AddContent(51, User.Id);
				builder.CloseElement();
				builder.CloseElement();
			}

			// Each claim reuses sequence numbers 52 to 58; Blazor sequence numbers mark a position
			// in the source, not an iteration, so the diff matches rows by order. Claim types and
			// values go through AddContent, so they are written as text rather than markup.
			foreach (var claim in ClaimsArray)
			{
				builder.OpenElement(52, "tr");
				builder.OpenElement(53, "td");
				builder.AddContent(54, "Security Claim ");
				builder.AddContent(55, claim.Type);
				builder.CloseElement();
				builder.AddMarkupContent(56, "\r\n                        ");
				builder.OpenElement(57, "td");
				builder.AddContent(58, claim.Value);
				builder.CloseElement();
				builder.CloseElement();
			}

			// Same fallback as User: once set, even an empty DiscoveryOrganisation still produces
			// these three rows.
			if (Organisation != null)
			{
				builder.OpenElement(59, "tr");
				builder.AddMarkupContent(60, "<td>Organisation Id</td>\r\n                        ");
				builder.OpenElement(61, "td");
				builder.AddContent(62, Organisation.Id);
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(63, "\r\n                    ");

				builder.OpenElement(64, "tr");
				builder.AddMarkupContent(65, "<td>Organisation Name</td>\r\n                        ");
				builder.OpenElement(66, "td");
				builder.AddContent(67, Organisation.Name);
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(68, "\r\n                    ");

				builder.OpenElement(69, "tr");
				builder.AddMarkupContent(70, "<td>Organisation Description</td>\r\n                        ");
				builder.OpenElement(71, "td");
				builder.AddContent(72, Organisation.Description);
				builder.CloseElement();
				builder.CloseElement();
			}

			// Closes tbody, the user table and the outer div opened at the top, in that order.
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		protected override async Task OnInitializedAsync()
		{
			// The swap happens first, before any request below uses HttpClient.
			HttpClient = HttpClientFactory.CreateClient();

			// Subscribed before the first await, so a Dispose that runs while an await is still
			// pending always finds the handlers to remove.
			_OrganisationService.OnDataChanged += OnOrgRefresh;
			_UserService.OnDataChanged += OnUserRefresh;

			// Takes a one-time snapshot of the claims; later changes in authentication state are
			// not picked up, because nothing here subscribes to them.
			ClaimsArray = (await Auth.GetAuthenticationStateAsync()).User.Claims.ToArray();

			// Each await finishes before the next step starts, so the IP lookup and speed test
			// begin only after the browser has answered both calls.
			browserLanguage = await JSRuntime.InvokeAsync<string>("getBrowserLanguage");
			timezone = await JSRuntime.InvokeAsync<string>("getTimezone");

			// IP Address
			userIpAddress = await HttpClient.GetStringAsync(Configuration["About:IpAddressUrl"]);

			// Speed Test
			await RunDownloadSpeedTest();

			// Read only after the slow steps above; if a service event fired earlier, OnOrgRefresh
			// or OnUserRefresh will already have set these from the same source, and the ??
			// fallback gives non-null values either way.
			Organisation = _OrganisationService.OrganisationViewModel ?? new DiscoveryOrganisation();
			User = _UserService.UserViewModel ?? new DiscoveryUser();
		}

		/// <summary>
		/// Runs when the organisation service raises OnDataChanged; StateHasChanged queues a
		/// re-render so the organisation rows pick up the new record.
		/// </summary>
		private void OnOrgRefresh()
		{
			Organisation = _OrganisationService.OrganisationViewModel ?? new DiscoveryOrganisation();

			StateHasChanged();
		}

		private void OnUserRefresh()
		{
			User = _UserService.UserViewModel ?? new DiscoveryUser();

			StateHasChanged();
		}

		/// <summary>
		/// Times a single GET of the configured test file and converts it to megabits per second.
		/// For example, 5,000,000 bytes in 2 seconds gives 5,000,000 × 8 / 2 = 20,000,000 bits per
		/// second, which divided by 1,000,000 and rounded is 20 Mbps.
		/// </summary>
		private async Task RunDownloadSpeedTest()
		{
			var stopwatch = new Stopwatch();

			// The tick count appended as a query value makes each request URL different, so a
			// cached copy is not reused; because "?" is always added, the configured URL must not
			// already carry a query string.
			string cacheBuster = $"nocache={DateTime.UtcNow.Ticks}";

			// Only the request is timed, so the figure includes connection and server latency as
			// well as transfer time.
			stopwatch.Start();
			var fileBytes = await HttpClient.GetByteArrayAsync(Configuration["About:DownloadTestUrl"] + "?" + cacheBuster);
			stopwatch.Stop();

			Duration = stopwatch.Elapsed.TotalSeconds;
			DownloadSize = fileBytes.Length;

			// DownloadSize * 8 is computed as a long, and dividing by the double Duration gives a
			// double bit rate.
			double speedBps = DownloadSize * 8 / Duration;
			SpeedMbps = Math.Round(speedBps / 1_000_000, 2);
		}

		/// <summary>
		/// Undoes the two subscriptions from OnInitializedAsync so the services no longer hold this
		/// component through its handlers.
		/// </summary>
		public void Dispose()
		{
			_OrganisationService.OnDataChanged -= OnOrgRefresh;
			_UserService.OnDataChanged -= OnUserRefresh;
		}
	}
}
