/*
 * bUnit test for the delivery log page. It answers the first log page with two deliveries and
 * checks each row's status icon, relative time, duration, attempt count and names. It then opens
 * one delivery as JSON, closes it, and pages forward.
 */
using Bunit;
using CyvaVel.Blazor.Shared;

namespace CyvaVel.Blazor.Client.Tests;

public class LogsTests : ClientTestContext
{
    /// <summary>
    /// Builds a log item with the given final response and attempts. Every item shares the same
    /// subscription and webhook, so names can be checked on any row.
    /// </summary>
    private static LogItemDTO Delivery(string finalResponse, params LogAttempt[] attempts) => new()
    {
        attempts = attempts.ToList(),
        finalResponse = finalResponse,
        subscription = new LogSubscription { id = "s1", name = "Ship notices" },
        webHook = new WebHookDetail { webHookId = "g1", name = "Order shipped", system = "GSDCost" }
    };

    [Fact]
    public void Logs_list_deliveries_and_show_one_as_json_until_closed()
    {
        // A round-trip ISO 8601 time two days back, which the row shows as "2 days ago".
        var at = DateTimeOffset.UtcNow.AddDays(-2).ToString("o");
        Api.Answer("GET /api/log?page=1", new PagedItems<LogItemDTO>
        {
            Items =
            {
                Delivery("200 OK", new LogAttempt { attemptAt = at, durationMs = "90000" }),
                Delivery("502 Connection refused", new LogAttempt { attemptAt = at, durationMs = "5" }, new LogAttempt { attemptAt = at, durationMs = "7" })
            },
            TotalItems = 9,
            TotalPages = 2
        });

        var app = Open("/log");

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#dataTable tbody tr").Count));
        var rows = app.FindAll("#dataTable tbody tr");
        Assert.NotNull(rows[0].QuerySelector(".fa-check"));
        Assert.NotNull(rows[1].QuerySelector(".fa-times"));
        Assert.Contains("2 days ago", rows[0].TextContent);
        Assert.Contains("completed in 1 minute", rows[0].TextContent);
        // Attempt counts are pluralised: one attempt reads "1 attempt", two read "2 attempts".
        Assert.Contains("1 attempt", rows[0].TextContent);
        Assert.Contains("2 attempts", rows[1].TextContent);
        Assert.Contains("Ship notices", rows[0].TextContent);
        Assert.Contains("GSDCost", rows[0].TextContent);

        // The row's link button opens a JSON view of the whole item, serialized with indentation,
        // which puts a space after each colon.
        rows[1].QuerySelector(".btn-link").Click();
        Assert.Contains("\"finalResponse\": \"502 Connection refused\"", app.Find(".jason-container textarea").GetAttribute("value"));
        // The primary button in the JSON view closes it completely.
        app.Find(".jason-container .btn-primary").Click();
        Assert.Empty(app.FindAll(".jason-container"));

        // With 2 pages reported, Next from page 1 goes to page 2.
        app.Find("#dataTable_next").Click();
        Assert.Equal("http://localhost/log?page=2", Navigation.Uri);
    }
}
