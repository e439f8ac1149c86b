/*
 * Renders single components in isolation, each test class with its own bUnit context. Each test
 * drives its component through clicks, text input and key presses. The assertions fix the JS calls
 * the components make, the values they report through their change callbacks, and the markup
 * states they show.
 */
using Bunit;
using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Client.Shared.Components;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Tests;

public class CopyToClipboardButtonTests : BunitContext
{
    [Fact]
    public void Copies_link_title_shortened_description_and_author_then_shows_success()
    {
        // The setup accepts any arguments, and SetVoidResult completes the call so that the button
        // reaches its success state.
        var copy = JSInterop.SetupVoid("clipboardCopy.setClipboard", _ => true);
        copy.SetVoidResult();
        var button = Render<CopyToClipboardButton>(p => p
            .Add(b => b.title, "Title")
            .Add(b => b.description, "A description that runs wells and more")
            .Add(b => b.author, "Ann"));

        button.Find("button").Click();

        button.WaitForAssertion(() => Assert.Contains("Copied to clipboard!", button.Markup));
        Assert.Equal("btn btn-success", button.Find("button").ClassName);
        var args = copy.Invocations.Single().Arguments;
        // The expected arguments are the page address, the title, the description cut short with
        // "..." and the author. Here the 38-character description keeps its first 29 characters.
        Assert.Equal(new object[] { "http://localhost/", "Title", "A description that runs wells...", "Ann" }, args);
        // Allows up to five seconds for the button to return from the success state to its resting
        // label.
        button.WaitForAssertion(() => Assert.Contains("Copy to clipboard", button.Markup), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void Shows_the_error_state_when_the_browser_refuses()
    {
        // The clipboard call fails with a JSException, which must turn the button red and disable
        // it.
        JSInterop.SetupVoid("clipboardCopy.setClipboard", _ => true).SetException(new JSException("denied"));
        var button = Render<CopyToClipboardButton>();

        button.Find("button").Click();

        button.WaitForAssertion(() => Assert.Equal("btn btn-danger", button.Find("button").ClassName));
        Assert.True(button.Find("button").HasAttribute("disabled"));
    }
}

public class InputComponentTests : BunitContext
{
    /// <summary>
    /// Loose mode lets these components call JS functions that no test here sets up.
    /// </summary>
    public InputComponentTests() => JSInterop.Mode = JSRuntimeMode.Loose;

    [Fact]
    public void Code_input_copies_its_own_textarea_and_reports_edits()
    {
        string changed = null;
        var input = Render<UICodeInput>(p => p.Add(c => c.UniqueId, "payload").Add(c => c.ContentValue, "{}")
            .Add(c => c.ContentValueChanged, v => changed = v));

        input.Find("button").Click();
        input.Find("textarea").Change("{\"a\":1}");

        // The copy passes the textarea's id, which is "textarea-" followed by UniqueId.
        Assert.Equal("textarea-payload", JSInterop.VerifyInvoke("copyToClipboard").Arguments[0]);
        Assert.Equal("{\"a\":1}", changed);
    }

    [Fact]
    public void Input_with_copy_is_disabled_only_by_true_in_any_case_and_copies_in_the_browser()
    {
        // IsDisabled is a string. "TRUE" disables the textarea and, as the next lines show, "yes"
        // does not.
        var input = Render<UIInputWithCopy>(p => p.Add(c => c.UniqueId, "id").Add(c => c.IsDisabled, "TRUE"));
        Assert.True(input.Find("textarea").HasAttribute("disabled"));
        // This copy is an inline onclick handler run by the browser, not a Blazor JS interop call,
        // so the test reads the attribute.
        Assert.Equal("copyToClipboard('textarea-id')", input.Find("button").GetAttribute("onclick"));

        input.Render(p => p.Add(c => c.IsDisabled, "yes"));
        Assert.False(input.Find("textarea").HasAttribute("disabled"));
    }

    [Fact]
    public void Tags_input_adds_comma_separated_tags_once_and_removes_them()
    {
        List<string> changed = null;
        var tags = Render<UITagsInput>(p => p.Add(c => c.Tags, new List<string> { "a" }).Add(c => c.TagsChanged, v => changed = v));

        // "a, b,,c" splits into "a", " b", "" and "c". The empty part is dropped, "a" is already
        // present, and " b" keeps its leading space, which gives a, " b", c.
        tags.Find("input").Input("a, b,,c");
        tags.Find("input").KeyDown(Key.Enter);
        Assert.Equal(new[] { "a", " b", "c" }, changed);
        Assert.Equal("", tags.Find("input").GetAttribute("value"));

        // Removing the first tag, "a", reports the remaining two.
        tags.FindAll(".tag button")[0].Click();
        Assert.Equal(new[] { " b", "c" }, changed);
    }

    [Fact]
    public void Toggle_flips_and_reports_its_value()
    {
        bool? changed = null;
        var toggle = Render<UIToggleButton>(p => p.Add(c => c.Value, false).Add(c => c.ValueChanged, v => changed = v));
        Assert.DoesNotContain("active", toggle.Find("button").ClassList);

        toggle.Find("button").Click();

        Assert.True(changed);
        Assert.Contains("active", toggle.Find("button").ClassList);
    }

    [Fact]
    public void Pager_moves_within_its_pages_only_and_takes_a_typed_page_on_enter()
    {
        var pages = new List<int>();
        // The pager has 20 items over 3 pages, and page 1 is current.
        var pager = Render<UIPageInformation>(p => p.Add(c => c.Page, 1).Add(c => c.TotalPages, 3).Add(c => c.TotalItems, 20)
            .Add(c => c.PageChanged, pages.Add));
        Assert.Contains("20 entries in total", pager.Markup);

        // Previous on page 1 reports nothing, next reports 2, and a typed 3 is reported. "three"
        // is not a number and 4 is past TotalPages, so neither is reported.
        pager.Find("#dataTable_previous").Click();
        pager.Find("#dataTable_next").Click();
        pager.Find("input").Input("3");
        pager.Find("input").KeyDown(Key.Enter);
        pager.Find("input").Input("three");
        pager.Find("input").KeyDown(Key.Enter);
        pager.Find("input").Input("4");
        pager.Find("input").KeyDown(Key.Enter);

        Assert.Equal(new[] { 2, 3 }, pages);
    }

    [Fact]
    public void Date_duration_shows_relative_date_and_one_unit_or_the_error_view()
    {
        // 90000 ms is one and a half minutes, and it shows as the single unit "1 minute".
        var shown = Render<UIHumanDateDuration>(p => p.Add(c => c.DateValue, DateTimeOffset.UtcNow.AddHours(-3).ToString("o")).Add(c => c.DurationValue, "90000"));
        Assert.Contains("3 hours ago", shown.Markup);
        Assert.Contains("completed in 1 minute", shown.Markup);

        // An unparsable date switches to the error view, which still shows the raw value.
        shown.Render(p => p.Add(c => c.DateValue, "not a date"));
        Assert.Contains("Error formating.", shown.Markup);
        Assert.Contains("not a date", shown.Markup);
    }

    [Fact]
    public void User_line_shows_avatar_author_verb_relative_date_and_admin_badge()
    {
        var user = Render<UserComponent>(p => p.Add(c => c.Type, UserComponent.MessageType.Comment).Add(c => c.Author, "Ann")
            .Add(c => c.IsAuthorAdmin, true).Add(c => c.Organisation, "EvsaTec").Add(c => c.CreatedDate, DateTime.UtcNow.AddDays(-10)));

        Assert.Equal("img/defaultProfile.png", user.Find("img").GetAttribute("src"));
        Assert.Equal("Ann", user.Find("strong").TextContent);
        // The author's name, the verb and the date sit in separate nodes, so the text of the
        // top-level nodes is joined before checking.
        Assert.Contains(" commented 10 days ago", string.Concat(user.Nodes.Select(n => n.TextContent)));
        Assert.Equal("badge text-white bg-info ml-2", user.Find(".badge").ClassName);

        // With DiscussionList set the avatar disappears, and a non-admin author gets the
        // bg-secondary badge instead of bg-info.
        user.Render(p => p.Add(c => c.DiscussionList, true).Add(c => c.IsAuthorAdmin, false));
        Assert.Empty(user.FindAll("img"));
        Assert.Equal("badge text-white bg-secondary ml-2", user.Find(".badge").ClassName);
    }
}
