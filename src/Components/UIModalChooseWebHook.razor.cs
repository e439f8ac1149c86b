/*
 * Shows a modal for picking a gallery entry as a subscription's web hook. Show loads the gallery
 * once, stores the subscription and opens the modal through JavaScript. HandleConfirmUpdate then
 * hands the matching gallery item to OnConfirmed and closes the modal.
 */
using Blazored.Toast.Services;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace CyvaVel.Blazor.Client.Components
{
    public partial class UIModalChooseWebHook
    {
        #region Dependency Injection Properties
        [Inject]
        private IToastService ToastService { get; set; }
        [Inject]
        private HttpClient http { get; set; }

        [Inject] IJSRuntime JSRuntime { get; set; }

        #endregion

        /// <summary>
        /// Filled on the first Show call and reused after that, so later opens make no request; if
        /// the result is empty, the next Show requests it again.
        /// </summary>
        private List<GalleryItemDTO> gallery = new List<GalleryItemDTO>();


        [Parameter]
        public EventCallback<string> ConfirmUpdate { get; set; }

        [Parameter]
        public SubscriptionItemDTO SubscriptionModel { get; set; }

        [Parameter]
        public EventCallback<GalleryItemDTO> OnConfirmed { get; set; }

        public void Hide()
        {
            JSRuntime.InvokeVoidAsync("hideModal", "confirmUpdateModal");

        }

        public async Task Show(SubscriptionItemDTO s)
        {
            // A null subscription leaves the modal closed.
            if (s != null)
            {
                if (gallery.Count == 0)
                {
                    ToastService.ShowInfo("Getting gallery entries, please wait.");

                    var response = await http.GetFromJsonAsync<PagedItems<GalleryItemDTO>>($"api/gallery?page=-1");

                    gallery = response.Items;
                   
                }

                SubscriptionModel = s;


                // Re-renders before the modal opens, so it shows the new subscription and the
                // loaded gallery.
                StateHasChanged(); 

                await JSRuntime.InvokeVoidAsync("showModal", "confirmUpdateModal");
            }
        }

        private void HandleConfirmUpdate()
        {

            var selectedWebHookId = SubscriptionModel.webHook.webHookId;

            // The "no-webhook" value means nothing was picked, so the modal closes without raising
            // OnConfirmed.
            if (SubscriptionModel != null && selectedWebHookId != "no-webhook")
            {
                // SingleOrDefault returns null when no entry has this id, and that null is passed
                // on to OnConfirmed; it throws if two entries share the id.
                var selectedItem = gallery.SingleOrDefault(i => i.id == selectedWebHookId);
                OnConfirmed.InvokeAsync(selectedItem);
            }
           

            Hide();
           
        }
    }
}
