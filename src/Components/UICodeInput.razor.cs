/*
 * Renders a headed code box: a top bar with the Heading text and a Copy button, a textarea holding
 * ContentValue, and an empty footer div. Edits flow back to the parent through the ContentValue
 * setter, which raises ContentValueChanged, so the component supports two-way binding on
 * ContentValue. The Copy button calls a JavaScript function named copyToClipboard with the
 * textarea's id, which is built from UniqueId. Each instance on a page therefore needs its own
 * UniqueId for the copy to reach the right box.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Components
{
    public class UICodeInput : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on each element. The same literal is also written inside
        /// the markup strings below, so scoped CSS rules match both; changing it here needs the
        /// same change in those strings.
        /// </summary>
        private const string CssScope = "b-iqb21wc4u3";

        [Inject] private IJSRuntime JSRuntime { get; set; }

        private string _contentValue;

        [Parameter]
        public string UniqueId { get; set; }

        [Parameter]
        public string ContentValue
        {
            get { return _contentValue; }
            set
            {
                // Only a changed value raises the callback, so a parent that writes back the same
                // value causes no further notification. The framework also assigns parameters
                // through this setter, so a new value coming from the parent raises the callback
                // too.
                if (_contentValue != value)
                {
                    _contentValue = value;
                    ContentValueChanged.InvokeAsync(value);
                }
            }
        }

        [Parameter]
        public EventCallback<string> ContentValueChanged { get; set; }

        [Parameter]
        public string Heading { get; set; }

        [Parameter]
        public string InlineStyle { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, CssScope);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "uicodeinput-topbar");
            builder.AddAttribute(4, CssScope);
            builder.OpenElement(5, "small");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, Heading);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n        ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, CssScope);
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "class", "uicodeinput-button");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyToClipboard));
            builder.AddAttribute(15, "tabindex", "-1");
            builder.AddAttribute(16, CssScope);
            builder.AddMarkupContent(17, "<i class=\"fa fa-clipboard\" aria-hidden=\"true\" b-iqb21wc4u3></i> ");
            builder.AddMarkupContent(18, "<small b-iqb21wc4u3>Copy</small>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(19, "\r\n\r\n    ");
            builder.OpenElement(20, "textarea");
            builder.AddAttribute(21, "id", $"textarea-{UniqueId}");
            builder.AddAttribute(22, "class", "uicodeinput-code");
            builder.AddAttribute(23, "style", InlineStyle);
            builder.AddAttribute(24, "value", ContentValue);
            builder.AddAttribute(25, "wrap", "off");
            // The change event fires when the textarea loses focus after an edit, not on each
            // keystroke. The new text then goes through the ContentValue setter.
            builder.AddAttribute(26, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ContentValue = args.Value.ToString()));
            builder.AddAttribute(27, CssScope);
            builder.CloseElement();

            builder.AddMarkupContent(28, "\r\n\r\n    <div class=\"uicodeinput-footer\" b-iqb21wc4u3></div>");
            builder.CloseElement();
        }

        public async Task CopyToClipboard()
        {
            await JSRuntime.InvokeVoidAsync("copyToClipboard", $"textarea-{UniqueId}");
        }
    }
}
