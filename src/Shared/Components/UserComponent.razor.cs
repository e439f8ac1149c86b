/*
 * Renders the byline for a discussion, comment or reply: an optional avatar, the author's name in
 * bold with a shield icon for admins, then the action verb, a relative time with the exact
 * timestamp as its tooltip, and an organisation badge. Every value comes from parameters, so the
 * output changes only when the parent passes new ones.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CyvaVel.Blazor.Client.Helpers;

namespace CyvaVel.Blazor.Client.Shared.Components
{
    public class UserComponent : ComponentBase
    {
        public enum MessageType
        {
            Discussion,
            Comment,
            Reply
        }

        /// <summary>
        /// Drives MessageVerb; a value outside the three named members makes rendering throw.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public MessageType Type { get; set; }

        [Parameter] public string Author { get; set; }

        /// <summary>
        /// Used only when DiscussionList is false; a parent that passes null replaces this default.
        /// </summary>
        [Parameter] public string AuthorPictureSrc { get; set; } = "img/defaultProfile.png";

        [Parameter] public bool IsAuthorAdmin { get; set; }

        /// <summary>
        /// When true the avatar image is left out, leaving the name, icon and timestamp line.
        /// </summary>
        [Parameter] public bool DiscussionList { get; set; }

        [Parameter] public DateTime CreatedDate { get; set; }

        [Parameter] public string Organisation { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            if (!DiscussionList)
            {
                builder.OpenElement(1, "img");
                builder.AddAttribute(2, "aria-hidden", "true");
                builder.AddAttribute(3, "src", AuthorPictureSrc);
                builder.AddAttribute(4, "alt");
                builder.AddAttribute(5, "size", "32");
                builder.AddAttribute(6, "height", "32");
                builder.AddAttribute(7, "width", "32");
                builder.AddAttribute(8, "data-view-component", "true");
                builder.AddAttribute(9, "class", "avatar mr-2");
                builder.CloseElement();
            }

            builder.OpenElement(10, "strong");
            builder.AddContent(11, Author);
            builder.CloseElement();

            if (IsAuthorAdmin)
            {
                builder.AddMarkupContent(12, "<span title=\"This user is a EvsaTec Employee\" class=\"svg-icon-title text-info\"><i class=\"fa-solid fa-shield-halved ml-1\"></i></span>");
            }
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n");

            builder.OpenElement(14, "span");
            builder.AddContent(15, MessageVerb());
            builder.AddContent(16, " ");

            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "data-toggle", "tooltip");
            // The tooltip carries the full timestamp in the "R" (RFC 1123) pattern, while the
            // visible text is the relative form from RelativeDateHelper.
            builder.AddAttribute(19, "title", CreatedDate.ToString("R"));
            builder.AddContent(20, RelativeDateHelper.ToRelativeDate(CreatedDate));
            builder.CloseElement();

            // No badge at all when Organisation is null or empty; otherwise the badge colour
            // follows IsAuthorAdmin, info for admins and secondary for everyone else.
            if (!string.IsNullOrEmpty(Organisation))
            {
                if (IsAuthorAdmin)
                {
                    builder.OpenElement(21, "span");
                    builder.AddAttribute(22, "class", "badge text-white bg-info ml-2");
                    builder.AddContent(23, Organisation);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(24, "span");
                    builder.AddAttribute(25, "class", "badge text-white bg-secondary ml-2");
                    builder.AddContent(26, Organisation);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Each verb begins with a space and the caller adds another after it; browsers collapse
        /// such runs of whitespace in the rendered HTML.
        /// </summary>
        private string MessageVerb() =>
            Type switch
            {
                MessageType.Discussion => " posted",
                MessageType.Comment => " commented",
                MessageType.Reply => " replied",
                _ => throw new ArgumentOutOfRangeException()
            };
    }
}
