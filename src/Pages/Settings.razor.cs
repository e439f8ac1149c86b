/*
 * Provides the authorised settings page for an organisation's webhook secrets. OnInitializedAsync
 * fetches a SettingsItemDTO from api/settings, and until it arrives the page shows a loading
 * component. The primary and backup secrets are shown in blurred, disabled copy fields. The
 * Generate or Regenerate button replaces both with new random values in the in-memory item only,
 * and nothing reaches the server until Save posts the whole item back to the same endpoint. A
 * successful save returns the user to the home page.
 */
using Blazored.Toast.Services;

using EvsaTecDesignLanguage.Blazor.Components.Shared;

using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Client.Helpers;
using CyvaVel.Blazor.Shared;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace CyvaVel.Blazor.Client.Pages
{
    [Authorize]
    [Route("/settings")]
	public class Settings : ComponentBase
	{
        [Inject] IToastService ToastService { get; set; }
        [Inject] NavigationManager navigation { get; set; }
        [Inject] HttpClient http { get; set; }

        /// <summary>
        /// The single copy of the settings on the page: rendered by BuildRenderTree, changed in
        /// place by GenerateSecrets and sent as-is by HandleUpdateClickAsync. Null means still
        /// loading or the load failed.
        /// </summary>
        private SettingsItemDTO item { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<nav aria-label=\"breadcrumb\" class=\"full-width\"><ol class=\"breadcrumb m-0 pl-5\"><li class=\"breadcrumb-item\"><a href data-qa=\"Home-Breadcrumb\">Home</a></li>\r\n        <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"Settings-Breadcrumb\">Settings</li></ol></nav>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mt-4");
            builder.AddAttribute(3, "style", "overflow:auto; max-width: 768px");

            // The form, including both buttons, exists only in the else branch, so the handlers
            // that dereference item can only be clicked once it is loaded.
            if (item == null)
            {
                builder.OpenComponent<Loading>(4);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(5, "<div style=\"display: flex; justify-content: space-between;\"><h4>Your Organisations WebHook Settings</h4></div>");

                builder.OpenElement(6, "div");

                // Primary secret
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "mt-3");
                builder.AddMarkupContent(9, "<label for=\"primary-secret\"><strong>Primary Secret</strong></label>\r\n                ");
                builder.AddMarkupContent(10, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">Your primary secret should be used to check received payloads hashes.</small>\r\n                ");
                // The blur filter and disabled state are passed to the shared input so the secret
                // is obscured and not editable here; the value changes only through
                // GenerateSecrets.
                builder.OpenComponent<UIInputWithCopy>(11);
                builder.AddComponentParameter(12, "ContentValue", item.primarySecret);
                builder.AddComponentParameter(13, "UniqueId", "primary-secret");
                builder.AddComponentParameter(14, "InlineStyle", "filter: blur(2px);");
                builder.AddComponentParameter(15, "IsDisabled", "true");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(16, "\r\n            ");

                // Backup secret
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "mt-3");
                builder.AddMarkupContent(19, "<label for=\"backup-secret\"><strong>Backup Secret</strong></label>\r\n                ");
                builder.AddMarkupContent(20, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">This is your backup secret.</small>\r\n                ");
                builder.OpenComponent<UIInputWithCopy>(21);
                builder.AddComponentParameter(22, "ContentValue", item.backupSecret);
                builder.AddComponentParameter(23, "UniqueId", "backup-secret");
                builder.AddComponentParameter(24, "InlineStyle", "filter: blur(2px);");
                builder.AddComponentParameter(25, "IsDisabled", "true");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(26, "\r\n\r\n            ");

                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "mt-4");
                builder.OpenElement(29, "blockquote");
                builder.AddAttribute(30, "class", "coats-blockquote");
                builder.AddAttribute(31, "style", "background-color: #dadada3b; padding: 1em;");

                // Chooses wording by whether a primary secret exists; both branches wire the same
                // GenerateSecrets handler. After a first Generate the primary secret is set, so
                // the next render switches to the Changing wording even before Save.
                if (string.IsNullOrEmpty(item.primarySecret))
                {
                    builder.AddMarkupContent(32, "<h5>Creating your secrets :</h5>\r\n                        ");
                    builder.AddMarkupContent(33, "<p>Here you can generate your initial secrets and save them.</p>\r\n                        ");
                    builder.AddMarkupContent(34, "<p>We calculate a (sha256) Hash-based Message Authentication Code using your payload and your secret. We place this hash in the X-CD-WEBHOOK-HASH header tag.</p>\r\n                        ");
                    builder.AddMarkupContent(35, "<p>You can carry out the same process and compare the two hashs ensuring Payload Integrity.</p>\r\n                        ");
                    builder.OpenElement(36, "button");
                    builder.AddAttribute(37, "class", "btn btn-outline-danger mt-3");
                    builder.AddAttribute(38, "type", "button");
                    // EventCallback.Factory.Create with this as receiver makes Blazor re-render
                    // the component after the handler returns, which is what shows the new secrets
                    // in the fields.
                    builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateSecrets));
                    builder.AddContent(40, "Generate");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(41, "<h5>Changing your secrets :</h5>\r\n                        ");
                    builder.AddMarkupContent(42, "<p>\r\n                            If you regenerate your secrets, it's essential to update your code accordingly. All subsequent calls will use the newly\r\n                            regenerated secret.                        </p>\r\n                        ");
                    builder.AddMarkupContent(43, "<p>We calculate a (sha256) Hash-based Message Authentication Code using your payload and your secret. We place this hash in the X-CD-WEBHOOK-HASH header tag.</p>\r\n                        ");
                    builder.AddMarkupContent(44, "<p>You can carry out the same process and compare the two hashs ensuring Payload Integrity.</p>\r\n                        ");
                    builder.OpenElement(45, "button");
                    builder.AddAttribute(46, "class", "btn btn-outline-danger mt-3");
                    builder.AddAttribute(47, "type", "button");
                    builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateSecrets));
                    builder.AddContent(49, "Regenerate");
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(50, "\r\n\r\n            ");

                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "style", "display: flex; justify-content: flex-end; gap: 0.5em;margin-top: 1rem !important;");
                builder.OpenElement(53, "button");
                builder.AddAttribute(54, "class", "btn btn-success");
                builder.AddAttribute(55, "type", "button");
                // Save is the only path that persists secrets; generated values exist only in item
                // and are gone if the page is left first.
                builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateClickAsync));
                builder.AddContent(57, "Save");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();

                // UINotesBlock receives its heading and body as RenderFragment delegates; the
                // builders inside run when that component renders.
                builder.OpenComponent<UINotesBlock>(58);
                builder.AddAttribute(59, "Heading", (RenderFragment)(headingBuilder =>
                {
                    headingBuilder.AddContent(60, "Secrets");
                }));
                builder.AddAttribute(61, "BodyContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.AddMarkupContent(62, "<p>\r\n                    The shared secret in our webhooks serves as a confidential key used to authenticate the content from EvsaTec.\r\n                    We encorage you to impliment the best practise check once you have received the payload by checking the payload checksum using this secret.\r\n                    This ensures that data transmitted via webhooks remains private and unaltered, adding a crucial layer of security to the integration.\r\n                    <br>\r\n                    Your server may require a secret to be transmitted with each webhook request, that secret will need to be added at the subscription\r\n                    level and you will need to specify a header or a url query string setting. That setting is different to the above secret.\r\n                </p>");
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // GetFromJsonAsync throws on a non-success status code or a failed request; the catch
            // leaves item null, so the page stays on the loading indicator.
            try
            {
                item = await http.GetFromJsonAsync<SettingsItemDTO>("api/settings");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Shows an info toast first, then posts the current item to api/settings. On success it
        /// navigates to "/" client-side (forceLoad false) and adds a history entry (replace false).
        /// On failure it stays put, passing the response's reason phrase to the error toast, so the
        /// regenerated secrets remain on screen for another try.
        /// </summary>
        private async Task HandleUpdateClickAsync()
        {
            ToastService.ShowInfo("Validating your input, preparing for save.");
            var response = await http.PostAsJsonAsync("api/settings", item);

            if (response.IsSuccessStatusCode)
            {
                ToastService.ShowSuccess("Saved.");
                navigation.NavigateTo("/", false, false);
            } else
            {
                ToastService.ShowError("Failed to update the settings", response.ReasonPhrase);
            }
        }

        /// <summary>
        /// Replaces both secrets together in the loaded item; the toast confirms generation only,
        /// since nothing is saved until HandleUpdateClickAsync runs.
        /// </summary>
        private void GenerateSecrets()
		{
            item.primarySecret = GenerateBase64EncodedSecret();
            item.backupSecret = GenerateBase64EncodedSecret();

            ToastService.ShowInfo("New secrets generated.");
        }

        /// <summary>
        /// Fills a buffer with random bytes from RandomNumberGenerator and Base64-encodes it. With
        /// the default 32 bytes, Base64 uses 11 four-character groups (10 full 3-byte groups plus
        /// one for the last 2 bytes), so each secret is 44 characters ending in one '=' pad.
        /// </summary>
        private string GenerateBase64EncodedSecret(int byteLength = 32)
        {
            byte[] secretBytes = new byte[byteLength];
            RandomNumberGenerator.Fill(secretBytes);
            return Convert.ToBase64String(secretBytes);
        }
    }
}
