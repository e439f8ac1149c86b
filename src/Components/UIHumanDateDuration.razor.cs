/*
 * Shows a timestamp and a duration as readable text, or a red error block echoing the raw inputs
 * when they cannot be read. OnParametersSet parses both string parameters into cached display
 * strings and sets success. BuildRenderTree only reads those fields, so every parameter update
 * re-parses before the next render.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Net.Http;

namespace CyvaVel.Blazor.Client.Components
{
    public class UIHumanDateDuration : ComponentBase
    {
        private bool success;
        private string fullDateTime = string.Empty;
        private string humanReadableDate = string.Empty;
        private string humanReadableTime = string.Empty;

        [Parameter]
        public string DateValue { get; set; }

        [Parameter]
        public string DurationValue { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // success starts false, but OnParametersSet runs before the first render, so this
            // branch appears only after parsing threw.
            if (!success)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", "color: red");
                builder.AddMarkupContent(2, "Error formating. \r\n        <br>Date: ");
                builder.AddContent(3, DateValue);
                builder.AddMarkupContent(4, " &Aacute\r\n        <br>Duration: ");
                builder.AddContent(5, DurationValue);
                builder.CloseElement();
                return;
            }

            builder.OpenElement(6, "div");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "style", "opacity:45%");
            builder.AddContent(9, fullDateTime);
            builder.CloseElement();
            builder.AddContent(10, ", ");
            builder.AddContent(11, humanReadableDate);
            builder.AddMarkupContent(12, "\r\n        <br>\r\n        ");
            builder.OpenElement(13, "small");
            builder.AddContent(14, "completed in ");
            builder.AddContent(15, humanReadableTime);
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            try
            {
                success = false;

                // A null DateValue skips date parsing and leaves the previous date strings in
                // place, which are empty on first use. Text that DateTimeOffset cannot parse
                // throws and lands in the catch.
                if (DateValue != null)
                {
                    DateTimeOffset dateValue = DateTimeOffset.Parse(DateValue);
                    fullDateTime = dateValue.ToString("f");
                    humanReadableDate = dateValue.Humanize();
                }

                // Text that is not a whole number leaves durationInMilliseconds at 0. Precision 1
                // keeps only the largest unit, so 90000 ms shows as "1 minute". maxUnit caps the
                // result at weeks, so long spans are counted in weeks rather than months or years.
                int.TryParse(DurationValue, out int durationInMilliseconds);
                TimeSpan timeSpan = TimeSpan.FromMilliseconds(durationInMilliseconds);
                humanReadableTime = timeSpan.Humanize(1, maxUnit: Humanizer.Localisation.TimeUnit.Week);

                success = true;
            }
            catch (Exception)
            {
                success = false;
            }
        }
    }
}
