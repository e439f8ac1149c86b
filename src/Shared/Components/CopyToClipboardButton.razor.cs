/*
 * Button that copies a share entry for the current page through a JavaScript clipboard function,
 * then briefly shows a success or error state. The entry holds the page's address, title,
 * shortened description and author. The current look lives in buttonData. It is set to the idle
 * state on initialization, swapped to a disabled result state after a click, and restored 1.5
 * seconds later.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Shared.Components;

public class CopyToClipboardButton : ComponentBase
{
    /// <summary>
    /// Groups the disabled flag, label, button class and icon class so each state swap is one
    /// assignment.
    /// </summary>
    private ButtonData buttonData;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", buttonData.ButtonClass);
        // Blazor omits the disabled attribute when the value is false and renders it when true.
        builder.AddAttribute(2, "disabled", buttonData.IsDisabled);
        // The callback targets this component, so the component re-renders automatically after
        // ToClipboard finishes; that render is what shows the restored idle state.
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToClipboard));
        builder.AddAttribute(4, "data-qa", "Copy-To-Clipboard-Button");
        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", buttonData.FontAwesomeClass);
        builder.CloseElement();
        builder.AddContent(7, " ");
        builder.AddContent(8, buttonData.ButtonText);
        builder.CloseElement();
    }
    
    [Parameter] public string SuccessButtonClass { get; set; } = "btn btn-success";
    [Parameter] public string InfoButtonClass { get; set; } = "btn btn-info";
    [Parameter] public string ErrorButtonClass { get; set; } = "btn btn-danger";

    [Parameter] public string CopyToClipboardText { get; set; } = "Copy to clipboard";
    [Parameter] public string CopiedToClipboardText { get; set; } = "Copied to clipboard!";
    [Parameter] public string ErrorText { get; set; } = "Omegalul. Try again.";

    [Parameter] public string FontAwesomeCopyClass { get; set; } = "fa fa-clipboard";
    [Parameter] public string FontAwesomeCopiedClass { get; set; } = "fa fa-check";
    [Parameter] public string FontAwesomeErrorClass { get; set; } = "fa fa-exclamation-circle";

    [Parameter]
    public string title { get; set; }

    [Parameter]
    public string description { get; set; }

    [Parameter]
    public string author { get; set; }

    [Parameter]
    public string Text { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private NavigationManager MyNavigationManager { get; set; }

    protected override void OnInitialized()
    {
        // The idle state is captured once here, so later changes to CopyToClipboardText,
        // InfoButtonClass or FontAwesomeCopyClass are not shown.
        buttonData = new ButtonData(false, CopyToClipboardText, InfoButtonClass, FontAwesomeCopyClass);
        base.OnInitialized();
    }

    public async Task ToClipboard()
    {
        // Remembered before the copy so both outcomes return the button to how it looked before
        // the click.
        var originalData = buttonData;
        try
        {
            await CopyDiscussionToClipboard();
            buttonData = new ButtonData(true, CopiedToClipboardText, SuccessButtonClass, FontAwesomeCopiedClass);
            await TriggerButtonState();
            buttonData = originalData;
        }
        catch
        {
            // Any failure of the copy, including a JavaScript interop error, lands here and shows
            // the error state for the same 1.5 seconds.
            buttonData = new ButtonData(true, ErrorText, ErrorButtonClass, FontAwesomeErrorClass);
            await TriggerButtonState();
            buttonData = originalData;
        }
    }

    private async Task TriggerButtonState()
    {
        // Renders the result state first, then holds it. The button is disabled meanwhile, so the
        // browser ignores clicks during the pause.
        StateHasChanged();
        await Task.Delay(TimeSpan.FromMilliseconds(1500));
    }

    private async Task CopyDiscussionToClipboard()
    {
        // Description longer than 30 characters is cut to 30 and given an ellipsis; a trailing
        // space is dropped first, e.g. a 40-char text whose 30th char is a space becomes 29 chars
        // plus "...". Null or short descriptions pass unchanged. The parameter itself stays whole,
        // so every click cuts the full text.
        var copiedDescription = description;
        if (copiedDescription?.Length > 30)
        {
            copiedDescription = copiedDescription?[..Math.Min(copiedDescription.Length, 30)];
            if (copiedDescription.EndsWith(" "))
            {
                copiedDescription = copiedDescription.Remove(copiedDescription.Length - 1, 1) + "...";
            }
            else
            {
                copiedDescription += "...";
            }
        }

        // Arguments are passed by position, so this order of address, title, shortened description
        // and author must match the script's parameters.
        await JSRuntime.InvokeVoidAsync("clipboardCopy.setClipboard", MyNavigationManager.Uri, title, copiedDescription,
            author);
    }

    private record ButtonData(bool IsDisabled, string ButtonText, string ButtonClass,
        string FontAwesomeClass);
}
