/*
 * A delete confirmation dialog. Show keeps the item's id and asks the browser's showModal function
 * to open the element "confirmDeleteModal". Confirming hands that same id to both callbacks, one
 * after the other.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CyvaVel.Blazor.Client.Components
{
    public partial class UIModalDeleteConfirm
    {
        [Inject] IJSRuntime JSRuntime { get; set; }

        // The id of the item the open dialog asks about.
        private string itemId;

        [Parameter]
        public EventCallback<string> ConfirmDelete { get; set; }

        [Parameter]
        public EventCallback<string> OnConfirmed { get; set; }

        public void Show(string id)
        {
            // Until Show has run, itemId is null, and both callbacks would receive null.
            itemId = id;
            JSRuntime.InvokeVoidAsync("showModal", "confirmDeleteModal");
        }

        public void Hide()
        {
            JSRuntime.InvokeVoidAsync("hideModal", "confirmDeleteModal");
        }

        private async Task HandleConfirmDelete()
        {
            // ConfirmDelete is awaited first, so whatever it does has completed before OnConfirmed
            // is raised.
            await ConfirmDelete.InvokeAsync(itemId);
            await OnConfirmed.InvokeAsync(itemId);
        }
    }
}
