/*
 * bUnit tests for the gallery list and gallery item pages, built on ClientTestContext. Each test
 * registers API answers keyed by "METHOD path" with Api.Answer, then opens a route with Open. It
 * then checks the rendered markup, Navigation.Uri, the recorded Api.Requests and request bodies,
 * and ToastText. SignIn switches the current organisation, so the same pages can be checked with
 * and without edit rights. Answers are always registered before the page is opened, because the
 * page asks for its data as it first renders.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Bunit;
using CyvaVel.Blazor.Shared;

namespace CyvaVel.Blazor.Client.Tests;

public class GalleryTests : ClientTestContext
{
    /// <summary>
    /// Wraps the given rows in a page that always reports 9 items over 2 pages, whatever the row
    /// count, so pager text and buttons can be checked with only two rows.
    /// </summary>
    private static PagedItems<GalleryItemDTO> PageOf(params GalleryItemDTO[] items) =>
        new() { Items = items.ToList(), TotalItems = 9, TotalPages = 2 };

    [Fact]
    public void Gallery_lists_a_page_with_health_and_pager_and_lets_the_gallery_organisation_add()
    {
        // The list reads page=2 from the route query and requests that page, so the answer key has
        // to carry the same query.
        Api.Answer("GET /api/gallery?page=2", PageOf(
            new GalleryItemDTO { id = "g1", name = "Order shipped", system = "GSDCost", systemIssue = "" },
            new GalleryItemDTO { id = "g2", name = "Invoice paid", system = "FRPCloud", systemIssue = "Timeout" }));

        var app = Open("/gallery?page=2");

        // The rows appear only after the asynchronous load re-renders, so WaitForAssertion retries
        // until two rows exist.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#dataTable tbody tr").Count));
        var rows = app.FindAll("#dataTable tbody tr");
        // Each row links to its item page by id.
        Assert.Equal("/gallery/g1", rows[0].QuerySelector("a").GetAttribute("href"));
        // g1 has an empty systemIssue and shows the check icon; g2 carries "Timeout" and shows the
        // cross icon with the issue text.
        Assert.NotNull(rows[0].QuerySelector(".fa-check"));
        Assert.NotNull(rows[1].QuerySelector(".fa-times"));
        Assert.Contains("Timeout", rows[1].TextContent);
        Assert.Contains("9 entries in total", app.Markup);
        Assert.Contains("Notes :", app.Markup);

        // On page 2 of 2, Previous steps back to page 1.
        app.Find("#dataTable_previous").Click();
        Assert.Equal("http://localhost/gallery?page=1", Navigation.Uri);
        // Under the default sign-in the add button is present and opens the new-item route.
        app.Find("[data-qa=AddGalleryItem-Button]").Click();
        Assert.Equal("http://localhost/gallery/new", Navigation.Uri);
    }

    [Fact]
    public void Gallery_offers_no_add_button_to_other_organisations()
    {
        // Must run before Open so the page renders for an organisation other than the default one.
        SignIn("another-organisation");
        // Opening /gallery with no page query requests page 1.
        Api.Answer("GET /api/gallery?page=1", PageOf(new GalleryItemDTO { id = "g1", name = "Order shipped", system = "GSDCost" }));

        var app = Open("/gallery");

        app.WaitForAssertion(() => Assert.Single(app.FindAll("#dataTable tbody tr")));
        Assert.Empty(app.FindAll("[data-qa=AddGalleryItem-Button]"));
    }
}

public class GalleryItemTests : ClientTestContext
{
    /// <summary>
    /// Reads a recorded request body back into the DTO using the web defaults, which match
    /// camelCase names case-insensitively.
    /// </summary>
    private static GalleryItemDTO Posted(string body) => JsonSerializer.Deserialize<GalleryItemDTO>(body, JsonSerializerOptions.Web);

    [Fact]
    public void New_item_is_saved_with_its_payload_in_base64_and_its_systems_and_tags_joined()
    {
        Api.Answer("POST /api/gallery/new", HttpStatusCode.OK);
        var app = Open("/gallery/new");
        // A new item loads nothing from the API, so no error toast is expected on open.
        Assert.DoesNotContain("blazored-toast-error", ToastText);

        app.Find("#name").Change("Order shipped");
        // The system field is a tag input: text followed by Enter adds it. The posted system is
        // the comma-joined text, here GSDCost,VisionPLM.
        app.Find("#system input").Input("GSDCost,VisionPLM");
        app.Find("#system input").KeyDown(Key.Enter);
        app.Find("#tags input").Input("Owner : Jane");
        app.Find("#tags input").KeyDown(Key.Enter);
        // The payload includes é so that the UTF-8 step before the base64 encoding is exercised.
        app.Find("#textarea-payload").Change("{\"event\":\"shipped\",\"note\":\"é\"}");
        app.Find("[data-qa=UpdateGalleryItem-Button]").Click();

        app.WaitForAssertion(() => Assert.Equal("http://localhost/gallery", Navigation.Uri));
        var posted = Posted(Api.BodyOf("POST /api/gallery/new"));
        // A new item gets its id on the client as a GUID string.
        Assert.True(Guid.TryParse(posted.id, out _));
        Assert.Equal("Order shipped", posted.name);
        Assert.Equal("GSDCost,VisionPLM", posted.system);
        Assert.Equal("Owner : Jane", posted.tags);
        // The posted payloadExample is base64 of the UTF-8 bytes, so it is decoded both ways
        // before comparing with the typed text.
        Assert.Equal("{\"event\":\"shipped\",\"note\":\"é\"}", Encoding.UTF8.GetString(Convert.FromBase64String(posted.payloadExample)));
        Assert.Contains("Saved.", ToastText);
    }

    [Fact]
    public void Saving_without_name_or_system_shows_the_validation_toast_and_posts_nothing()
    {
        // No answers are registered, because validation has to stop the save before any request is
        // made.
        var app = Open("/gallery/new");

        // The name is cleared and no system tag is ever added, which gives the two validation
        // messages asserted below.
        app.Find("#name").Change("");
        app.Find("[data-qa=UpdateGalleryItem-Button]").Click();

        Assert.Contains("Validation Error", ToastText);
        Assert.Equal(2, app.FindAll(".validation-message").Count);
        // Requests are keyed "METHOD path", so a StartsWith check on "POST" covers any post.
        Assert.DoesNotContain(Api.Requests, r => r.Key.StartsWith("POST"));
        Assert.Equal("http://localhost/gallery/new", Navigation.Uri);
    }

    [Fact]
    public void Refused_save_shows_the_field_validation_toast_and_stays()
    {
        // The server refuses with 400, so the page should show a failure toast and not navigate.
        Api.Answer("POST /api/gallery/new", HttpStatusCode.BadRequest);
        var app = Open("/gallery/new");

        app.Find("#system input").Input("GSDCost");
        app.Find("#system input").KeyDown(Key.Enter);
        app.Find("[data-qa=UpdateGalleryItem-Button]").Click();

        app.WaitForAssertion(() => Assert.Contains("Failed to save", ToastText));
        Assert.Equal("http://localhost/gallery/new", Navigation.Uri);
    }

    [Fact]
    public void Stored_item_shows_its_decoded_payload_and_is_deleted_only_after_confirming()
    {
        // The stored payload is base64 of UTF-8, and the page shows it decoded.
        Api.Answer("GET /api/gallery/g1", new GalleryItemDTO
        {
            id = "g1", name = "Order shipped", system = "GSDCost,VisionPLM", tags = "",
            payloadExample = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"x\":1}"))
        });
        Api.Answer("DELETE /api/gallery/g1", HttpStatusCode.OK);
        var app = Open("/gallery/g1");

        app.WaitForAssertion(() => Assert.Equal("{\"x\":1}", app.Find("#textarea-payload").GetAttribute("value")));
        // The comma-joined system is shown as one tag per value. The test reads each tag's first
        // child text, trimmed.
        Assert.Equal(new[] { "GSDCost", "VisionPLM" }, app.FindAll("#system .tag").Select(t => t.FirstChild.TextContent.Trim()));

        // Delete only opens the confirm modal through the JS showModal call; no DELETE is sent
        // yet.
        app.Find("[data-qa=DeleteGalleryItem-Button]").Click();
        Assert.Equal("confirmDeleteModal", JSInterop.VerifyInvoke("showModal").Arguments[0]);
        Assert.DoesNotContain(Api.Requests, r => r.Key.StartsWith("DELETE"));

        // The danger button in the modal sends the DELETE, returns to the list and hides the modal
        // through JS.
        app.Find("#confirmDeleteModal .btn-danger").Click();
        app.WaitForAssertion(() => Assert.Equal("http://localhost/gallery", Navigation.Uri));
        Assert.Contains(Api.Requests, r => r.Key == "DELETE /api/gallery/g1");
        Assert.Equal("confirmDeleteModal", JSInterop.VerifyInvoke("hideModal").Arguments[0]);
    }

    [Fact]
    public void Unknown_item_shows_the_error_toast_and_the_page_stays_up()
    {
        // No answer is registered for this id, so the load fails. The page shows the error toast
        // and renders no form.
        var app = Open("/gallery/unknown-id");

        app.WaitForAssertion(() => Assert.Contains("Something went wrong on our side.", ToastText));
        Assert.Empty(app.FindAll("form"));
    }

    [Fact]
    public void Other_organisations_see_the_item_read_only()
    {
        // Another organisation sees the stored values but gets neither the save button nor the
        // delete button.
        SignIn("another-organisation");
        Api.Answer("GET /api/gallery/g1", new GalleryItemDTO { id = "g1", name = "Order shipped", system = "GSDCost", tags = "" });

        var app = Open("/gallery/g1");

        app.WaitForAssertion(() => Assert.Equal("Order shipped", app.Find("#name").GetAttribute("value")));
        Assert.Empty(app.FindAll("[data-qa=UpdateGalleryItem-Button]"));
        Assert.Empty(app.FindAll("[data-qa=DeleteGalleryItem-Button]"));
    }
}
