/*
 * Renders a textarea for ContentValue beside a Copy button, with two-way binding through
 * ContentValueChanged and an optional disabled state. The button's onclick is a plain string
 * rather than a component event handler. The browser therefore runs the JavaScript copyToClipboard
 * call directly with the textarea's id, without a round trip to the component. Because that id is
 * built from UniqueId, UniqueId must differ per instance on a page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Components
{
    public class UIInputWithCopy : ComponentBase
    {
        private const string CssScope = "b-41egqndc8q";

        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

        private string _contentValue;

        [Parameter]
        public string UniqueId { get; set; }

        [Parameter]
        public string ContentValue
        {
            get { return _contentValue; }
            set
            {
                // Only a changed value raises ContentValueChanged. Parameter updates from the
                // parent pass through this setter as well, so they also raise it.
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
        public string InlineStyle { get; set; }

        [Parameter]
        public string IsDisabled { get; set; } // default : false = no input disabled

        private bool IsTextAreaDisabled
        {
            get
            {
                // Matching ignores case: "True" or "TRUE" disables the textarea. Null, empty, or
                // any other text such as "yes" leaves it enabled.
                return IsDisabled?.ToLower() == "true";
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, CssScope);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "uiinputwithcopy");
            builder.AddAttribute(4, CssScope);

            builder.OpenElement(5, "textarea");
            builder.AddAttribute(6, "id", $"textarea-{UniqueId}");
            builder.AddAttribute(7, "class", "uiinputwithcopy-code");
            builder.AddAttribute(8, "style", InlineStyle);
            builder.AddAttribute(9, "value", ContentValue);
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ContentValue = args.Value.ToString()));
            // A true bool renders the disabled attribute, and false omits it entirely.
            builder.AddAttribute(11, "disabled", IsTextAreaDisabled);
            builder.AddAttribute(12, CssScope);
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n        ");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "uiinputwithcopy-button");
            builder.AddAttribute(17, "onclick", $"copyToClipboard('textarea-{UniqueId}')");
            builder.AddAttribute(18, "style");
            builder.AddAttribute(19, CssScope);
            builder.AddMarkupContent(20, "<i class=\"fa fa-clipboard\" aria-hidden=\"true\" b-41egqndc8q></i> ");
            builder.AddMarkupContent(21, "<small b-41egqndc8q>Copy</small>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
