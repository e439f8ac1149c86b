/*
 * Tag editor bound to the parent's list. Pressing Enter splits the typed text on commas and adds
 * any new tags, and removing a tag deletes it. Both changes edit Tags in place and then raise
 * TagsChanged with that same list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;

namespace CyvaVel.Blazor.Client.Components
{
    public partial class UITagsInput
    {
        // A list to store the tags
        [Parameter]
        public List<string> Tags { get; set; } = new List<string>();
        [Parameter]
        public EventCallback<List<string>> TagsChanged { get; set; }

        [Parameter]
        public string UniqueId { get; set; }

        // Contents of the input field
        private string InputValue { get; set; } = string.Empty;

        // Handles keypress events on the tags input control
        private async Task HandleKeyDown(KeyboardEventArgs args)
        {


            // A null input is ignored, so the Trim in ProcessInput cannot throw.
            if (InputValue == null)
            {
                return;
            }

            if (args.Key == "Enter")
            {
                await ProcessInput();
                
            }


        }

        private async Task ProcessInput()
        {
          
                // Only the whole string is trimmed, not each piece: "a, b" gives "a" and " b".
                // Empty pieces from ",," are skipped, and exact duplicates are not added again.
                string[] pieces = InputValue.Trim().Split(',');

                foreach (var item in pieces)
                {
                    if (!string.IsNullOrEmpty(item) && !Tags.Contains(item))
                    {
                        Tags.Add(item);
                    }
                }




                InputValue = string.Empty;
                await TagsChanged.InvokeAsync(Tags);
           
        }

        // Removes an existing tag
        private async Task RemoveTag(string tag)
        {
            // Remove deletes only the first matching entry and does nothing if the tag is missing;
            // TagsChanged is raised in both cases.
            Tags.Remove(tag);

            await TagsChanged.InvokeAsync(Tags);
        }
    }
}
