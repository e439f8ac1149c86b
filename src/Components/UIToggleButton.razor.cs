/*
 * Renders an on/off toggle button bound to a bool Value. A click flips Value locally, which
 * restyles the button through CssClass on the next render. It then reports the new state through
 * ValueChanged for two-way binding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CyvaVel.Blazor.Client.Components
{
    public class UIToggleButton : ComponentBase
    {
        [Parameter]
        public bool Value { get; set; }

        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-3");
            builder.AddMarkupContent(2, "<label for=\"validationDefault03\">Enabled</label>\r\n    ");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "on-off-toggle");

            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "btn btn-sm btn-toggle " + CssClass);
            // The callback is created with this component as receiver, so the component re-renders
            // after ToggleValue completes.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleValue));
            builder.AddAttribute(9, "aria-pressed", Value);
            builder.AddAttribute(10, "autocomplete", "off");
            builder.AddMarkupContent(11, "<div class=\"handle\"></div>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task ToggleValue()
        {
            // Flipping the parameter locally lets the button change even when no parent handles
            // ValueChanged. A parent that later passes a different Value overrides it.
            Value = !Value;
            await ValueChanged.InvokeAsync(Value);
        }

        private string CssClass
        {
            get
            {
                return Value ? "active" : "";
            }
        }
    }
}
