/*
 * Takes a heading and a body from the parent as render fragments, for the block's markup to show.
 */
using Microsoft.AspNetCore.Components;

namespace CyvaVel.Blazor.Client.Components
{
    public partial class UINotesBlock
    {
        
        [Parameter]
        public RenderFragment Heading { get; set; }
        [Parameter]
        public RenderFragment BodyContent { get; set; }


    }
}
