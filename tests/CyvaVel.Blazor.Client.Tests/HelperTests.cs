/*
 * Tests for the client helpers: the relative-date text from ToRelativeDate, UrlHelper.SafeUrl, and
 * ClaimsHelper, which is resolved from the test service container with claims set through Auth.
 */
using System.Security.Claims;
using CyvaVel.Blazor.Client.Helpers;
using Microsoft.Extensions.DependencyInjection;

namespace CyvaVel.Blazor.Client.Tests;

public class HelperTests : ClientTestContext
{
    /// <summary>
    /// Each case feeds a number of seconds ago. For example, 95 days gives "3 months ago" and 800
    /// days gives "2 years ago", the largest whole unit.
    /// </summary>
    [Theory]
    [InlineData(30, "less than a minute ago")]
    [InlineData(90, "a minute ago")]
    [InlineData(10 * 60, "10 minutes ago")]
    [InlineData(90 * 60, "an hour ago")]
    [InlineData(5 * 3600, "5 hours ago")]
    [InlineData(30 * 3600, "yesterday")]
    [InlineData(10 * 86400, "10 days ago")]
    [InlineData(95 * 86400, "3 months ago")]
    [InlineData(800 * 86400, "2 years ago")]
    public void Relative_date_names_the_largest_whole_unit(int secondsAgo, string expected)
    {
        // The input time is offset from UtcNow, so the helper is given a UTC time.
        Assert.Equal(expected, DateTime.UtcNow.AddSeconds(-secondsAgo).ToRelativeDate());
    }

    [Fact]
    public void Safe_url_drops_spaces_and_separators_and_encodes_the_rest()
    {
        // Spaces and the pipe are dropped and "Discussions/" is prefixed; & is percent-encoded as
        // %26.
        Assert.Equal("Discussions/FooBarBaz", UrlHelper.SafeUrl("Foo | Bar Baz"));
        Assert.Equal("Discussions/R%26D", UrlHelper.SafeUrl("R&D"));
    }

    [Fact]
    public async Task Claims_helper_needs_type_and_value_to_match()
    {
        // The values are crossed between claim types, so a match on type alone or on value alone
        // must return false.
        Auth.SetClaims(new Claim("cd_organisation_id", "org-1"), new Claim("role", "org-2"));
        var helper = Services.GetRequiredService<ClaimsHelper>();

        Assert.True(await helper.DoesCurrentUserHaveClaimAsync("cd_organisation_id", "org-1"));
        Assert.False(await helper.DoesCurrentUserHaveClaimAsync("cd_organisation_id", "org-2"));
        Assert.False(await helper.DoesCurrentUserHaveClaimAsync("role", "org-1"));
    }
}
