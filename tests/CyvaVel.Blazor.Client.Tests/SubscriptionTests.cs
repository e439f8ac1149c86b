/*
 * bUnit tests for the subscription list and the subscription item page. The item tests cover
 * creating a subscription with a webhook picked from the gallery, blocked and refused saves,
 * confirmed deletion, and the Test action. That action posts to the test webhook endpoint and
 * stops sending after ten tries. Modals are checked through the showModal and hideModal JS interop
 * calls, and requests through Api.Requests and Api.BodyOf.
 */
using System.Net;
using System.Text.Json;
using Bunit;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client.Tests;

public class SubscriptionTests : ClientTestContext
{
    [Fact]
    public void Subscriptions_list_shows_each_enabled_state_and_add_opens_a_new_one()
    {
        Api.Answer("GET /api/subscription?page=1", new PagedItems<SubscriptionItemDTO>
        {
            Items =
            {
                new SubscriptionItemDTO { id = "s1", name = "On", enabled = true, webHook = new WebHookDetail { name = "Order shipped", system = "GSDCost" } },
                new SubscriptionItemDTO { id = "s2", name = "Off", enabled = false, webHook = new WebHookDetail { name = "Order shipped", system = "GSDCost" } }
            },
            TotalItems = 2,
            TotalPages = 1
        });

        var app = Open("/subscription");

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#dataTable tbody tr").Count));
        // Each row's toggle has the active class exactly when that subscription is enabled.
        var toggles = app.FindAll("#dataTable .btn-toggle");
        Assert.Contains("active", toggles[0].ClassList);
        Assert.DoesNotContain("active", toggles[1].ClassList);
        Assert.Equal("/subscription/s1", app.Find("#dataTable a").GetAttribute("href"));

        app.Find("[data-qa=AddItem-Button]").Click();
        Assert.Equal("http://localhost/subscription/new", Navigation.Uri);
    }
}

public class SubscriptionItemTests : ClientTestContext
{
    /// <summary>
    /// A stored subscription shared by several tests. Its destination url is what the Test action
    /// is expected to send.
    /// </summary>
    private static readonly SubscriptionItemDTO Stored = new()
    {
        id = "s1", name = "Ship notices", description = "To our ERP", enabled = true,
        webHook = new WebHookDetail { webHookId = "g1", name = "Order shipped", system = "GSDCost" },
        destinationInfo = new DestinationInfo { format = "standard-json", url = "http://localhost:5099/hook" }
    };

    [Fact]
    public void New_subscription_chooses_a_gallery_webhook_and_is_saved()
    {
        // The webhook picker requests the gallery with page=-1.
        Api.Answer("GET /api/gallery?page=-1", new PagedItems<GalleryItemDTO>
        {
            Items = { new GalleryItemDTO { id = "g1", name = "Order shipped", system = "GSDCost" }, new GalleryItemDTO { id = "g2", name = "Invoice paid", system = "FRPCloud" } }
        });
        Api.Answer("POST /api/subscription/new", HttpStatusCode.OK);
        var app = Open("/subscription/new");
        // A new subscription loads without an error toast.
        Assert.DoesNotContain("blazored-toast-error", ToastText);

        app.Find("#name").Change("Ship notices");
        app.Find("#description").Change("To our ERP");
        // Change opens the confirm modal and fills the picker. The picker has the two gallery
        // items plus one further option.
        app.FindAll("button").Single(b => b.TextContent == "Change").Click();
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll("#webhook option").Count));
        Assert.Equal("confirmUpdateModal", JSInterop.VerifyInvoke("showModal").Arguments[0]);
        // Choosing g2 and confirming in the modal sets the subscription's webhook id, name and
        // system from that gallery item. The modal is then hidden through JS.
        app.Find("#webhook").Input("g2");
        app.Find("#confirmUpdateModal .btn-danger").Click();
        // The toggle switches the new subscription to enabled, so the posted enabled value is
        // true.
        app.Find(".btn-toggle").Click();
        app.Find("#slack-json").Change("slack-json");
        app.Find("#your-url").Change("http://localhost:5099/hook");
        app.Find("[data-qa=UpdateItem-Button]").Click();

        app.WaitForAssertion(() => Assert.Equal("http://localhost/subscription", Navigation.Uri));
        var posted = JsonSerializer.Deserialize<SubscriptionItemDTO>(Api.BodyOf("POST /api/subscription/new"), JsonSerializerOptions.Web);
        // hashSecret comes out as "Primary" even though the test never sets it.
        Assert.Equal(("Ship notices", "To our ERP", true, "Primary"), (posted.name, posted.description, posted.enabled, posted.hashSecret));
        Assert.Equal(("g2", "Invoice paid", "FRPCloud"), (posted.webHook.webHookId, posted.webHook.name, posted.webHook.system));
        Assert.Equal(("slack-json", "http://localhost:5099/hook"), (posted.destinationInfo.format, posted.destinationInfo.url));
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "hideModal" && (string)i.Arguments[0] == "confirmUpdateModal");
    }

    [Fact]
    public void Save_with_a_required_field_empty_posts_nothing_and_asks_for_a_review()
    {
        var app = Open("/subscription/new");

        // With the name cleared, two validation messages appear, and the toast asks the user to
        // check them.
        app.Find("#name").Change("");
        app.Find("[data-qa=UpdateItem-Button]").Click();

        Assert.Contains("Please review the validation summary.", ToastText);
        Assert.Equal(2, app.FindAll(".validation-message").Count);
        Assert.DoesNotContain(Api.Requests, r => r.Key.StartsWith("POST"));
        Assert.Equal("http://localhost/subscription/new", Navigation.Uri);
    }

    [Fact]
    public void Refused_save_shows_the_failure_toast_and_stays()
    {
        Api.Answer("GET /api/subscription/s1", Stored);
        Api.Answer("POST /api/subscription/s1", HttpStatusCode.BadRequest);
        var app = Open("/subscription/s1");

        // The save button appears only after the stored item loads, so the click is retried until
        // it works.
        app.WaitForAssertion(() => app.Find("[data-qa=UpdateItem-Button]").Click());

        app.WaitForAssertion(() => Assert.Contains("Your save attempt failed.", ToastText));
        Assert.Equal("http://localhost/subscription/s1", Navigation.Uri);
    }

    [Fact]
    public void Subscription_is_deleted_only_after_confirming()
    {
        Api.Answer("GET /api/subscription/s1", Stored);
        Api.Answer("DELETE /api/subscription/s1", HttpStatusCode.OK);
        var app = Open("/subscription/s1");

        // Delete only opens the confirm modal; the DELETE is sent after the modal's danger button
        // is clicked, followed by the "Item removed." toast.
        app.WaitForAssertion(() => app.Find("[data-qa=DeleteSubscriptionItem-Button]").Click());
        Assert.Equal("confirmDeleteModal", JSInterop.VerifyInvoke("showModal").Arguments[0]);
        Assert.DoesNotContain(Api.Requests, r => r.Key.StartsWith("DELETE"));

        app.Find("#confirmDeleteModal .btn-danger").Click();

        app.WaitForAssertion(() => Assert.Equal("http://localhost/subscription", Navigation.Uri));
        Assert.Contains(Api.Requests, r => r.Key == "DELETE /api/subscription/s1");
        Assert.Contains("Item removed.", ToastText);
    }

    [Fact]
    public async Task Test_sends_the_subscription_and_refuses_after_ten_tries()
    {
        Api.Answer("GET /api/subscription/s1", Stored);
        Api.Answer("POST /api/testwebhook/s1", HttpStatusCode.OK);
        var app = Open("/subscription/s1");
        // Waits for the loaded form before using the Test button.
        app.WaitForAssertion(() => app.Find("[data-qa=UpdateItem-Button]"));

        // Eleven clicks, each awaited so its handler finishes before the next. The first ten post
        // and show a sent message with a time. The eleventh is refused locally with the one-hour
        // message.
        for (int i = 0; i < 11; i++)
        {
            await app.FindAll("button").Single(b => b.TextContent == "Test").ClickAsync(new MouseEventArgs());
            if (i == 0) Assert.StartsWith("Test Message sent @", app.Find("p.mt-3").TextContent);
        }

        Assert.Equal("Too many attempts, please try again in 1 hour.", app.Find("p.mt-3").TextContent);
        // Exactly ten test posts reach the API, and the posted body includes the stored
        // destination url.
        Assert.Equal(10, Api.Requests.Count(r => r.Key == "POST /api/testwebhook/s1"));
        Assert.Contains("http://localhost:5099/hook", Api.BodyOf("POST /api/testwebhook/s1"));
    }

    [Fact]
    public async Task Failed_test_shows_the_reason()
    {
        Api.Answer("GET /api/subscription/s1", Stored);
        // The failure body is appended after "Test Message failed, " in the status paragraph.
        Api.Answer("POST /api/testwebhook/s1", HttpStatusCode.BadGateway, "Connection refused");
        var app = Open("/subscription/s1");
        app.WaitForAssertion(() => app.Find("[data-qa=UpdateItem-Button]"));

        await app.FindAll("button").Single(b => b.TextContent == "Test").ClickAsync(new MouseEventArgs());

        Assert.Equal("Test Message failed, Connection refused", app.Find("p.mt-3").TextContent);
    }
}
