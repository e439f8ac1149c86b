/*
 * bUnit tests for the search and chat pages, which read the phrase from the route query and show
 * it decoded.
 */
using Bunit;

namespace CyvaVel.Blazor.Client.Tests;

public class SearchAndChatTests : ClientTestContext
{
    [Fact]
    public void Search_shows_the_phrase_with_its_results_and_searches_again()
    {
        var app = Open("/search?phrase=hello%20world");

        // %20 in the query is shown as a space inside the strong tag.
        Assert.Contains("results found for <strong>hello world</strong>", app.Markup);
        Assert.NotEmpty(app.FindAll(".search-container .search-detail"));

        // A new search re-encodes the phrase into the query: & becomes %26 and the space becomes
        // %20.
        app.Find("#innerSearch").Change("a&b c");
        app.FindAll("button").Single(b => b.TextContent == "Search").Click();
        Assert.Equal("http://localhost/search?phrase=a%26b%20c", Navigation.Uri);
    }

    [Fact]
    public void Chat_shows_the_phrase()
    {
        var app = Open("/chat?phrase=hi%20there");

        Assert.Equal("hi there", app.Find(".input-group p").TextContent);
    }
}
