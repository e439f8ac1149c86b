/*
 * Renders an authorised page for viewing and editing one gallery item, addressed by the route id,
 * or a fresh item when that id is "new". OnInitializedAsync loads or creates the GalleryItemDTO,
 * decodes its Base64 payload into a plain-text field and splits its comma-separated system and
 * tags strings into lists. Until that item exists, the render tree shows a loading component. Most
 * inputs write straight back to the item, but the payload and the two lists live in separate
 * fields and are copied into the item by change handlers or just before save. Save validates
 * through the shared EditContext, re-encodes the payload and posts the item, while Delete goes
 * through a confirm modal before sending a DELETE request.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using Blazored.Toast.Services;
using Blazored.Toast.Configuration;
using CyvaVel.Blazor.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using CyvaVel.Blazor.Client.Helpers;
using Microsoft.JSInterop;
using CyvaVel.Blazor.Client.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Headers;
using EvsaTecDesignLanguage.Blazor.Components.Shared;

namespace CyvaVel.Blazor.Client.Pages
{
    /// <summary>
    /// Marks the page as needing authorisation; the single route segment after /gallery/ binds to
    /// Id.
    /// </summary>
    [Authorize]
    [Route("/gallery/{id}")]
    public class GalleryItem : ComponentBase
    {
        [Inject] private IToastService ToastService { get; set; }
        [Inject] private ClaimsHelper ClaimsHelper { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private NavigationManager navigation { get; set; }
        /// <summary>
        /// The API paths used below are relative and are resolved against this client's base
        /// address.
        /// </summary>
        [Inject] private HttpClient http { get; set; }

        /// <summary>
        /// Set in OnInitializedAsync from the organisation claim check. When false, the fields
        /// still render, but the Save and Delete buttons and the confirm modal are left out of the
        /// tree.
        /// </summary>
        bool UserAuthorisedToModifyGallery;

        /// <summary>
        /// These lists are UI copies of gItem.tags and gItem.system, fed to the tag inputs.
        /// OnTagsChanged and OnSystemChanged keep the comma-joined strings on gItem in step, and
        /// only those strings are posted.
        /// </summary>
        List<string> tags = new List<string>();
        List<string> system = new List<string>();

        /// <summary>
        /// Holds either "new" in any casing, which creates an item locally, or the key used both to
        /// fetch the item and to post it back.
        /// </summary>
        [Parameter] public string Id { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync has loaded or created it. The render tree shows Loading
        /// while it is null, and every field handler assumes it is set.
        /// </summary>
        GalleryItemDTO gItem { get; set; }
        /// <summary>
        /// Plain-text form of gItem.payloadExample, which is stored Base64 encoded. Edits stay here
        /// and are encoded back into gItem only in UpdateGalleryItem, after validation passes.
        /// </summary>
        string decodedPayload { get; set; }

        /// <summary>
        /// Built over gItem, so the DataAnnotations rules and the ValidationMessage lookups all
        /// refer to that instance. It stays null when no item was obtained.
        /// </summary>
        EditContext editContext;

        /// <summary>
        /// Draws the breadcrumb, then a scroll container holding either the loading indicator or
        /// the edit form. Sequence numbers are fixed literals so the renderer can match each
        /// element between renders, and the two branches use distinct numbers (4 versus 5 to 9).
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<nav aria-label=\"breadcrumb\" class=\"full-width\"><ol class=\"breadcrumb m-0 pl-5\">"
                + "<li class=\"breadcrumb-item\"><a href data-qa=\"Home-Breadcrumb\">Home</a></li>\r\n"
                + "        <li class=\"breadcrumb-item\"><a href=\"/gallery\" data-qa=\"Gallery-Breadcrumb\">Gallery</a></li>\r\n"
                + "        <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"GalleryItem-Breadcrumb\">Gallery Item</li></ol></nav>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mt-4");
            builder.AddAttribute(3, "style", "overflow:auto; max-width: 768px");

            // The first render happens while OnInitializedAsync is still awaiting, so this branch
            // is what the user sees during the load.
            if (gItem == null)
            {
                builder.OpenComponent<Loading>(4);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<EditForm>(5);
                builder.AddComponentParameter(6, "EditContext", editContext);
                // Both submit outcomes are wired here. The Save button below, however, calls
                // UpdateGalleryItem directly, and that method runs its own Validate, so saving
                // does not depend on the form's submit path.
                builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateGalleryItem));
                builder.AddComponentParameter(8, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
                // The EditForm's context argument is ignored. The fields bind directly to gItem,
                // the model of the editContext passed in, which Save validates.
                builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormFields(formBuilder)));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Emits every field inside the form. Numbering restarts at 0 because this is a separate
        /// RenderFragment. The gaps, such as 11, 23 and 42, are the numbers AddValidationMessage
        /// takes for its parameter (its sequence plus one).
        /// </summary>
        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Attaches DataAnnotations validation to the cascaded EditContext; without it,
            // Validate would find no rules and report the form valid.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Id
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mb-3");
            builder.AddMarkupContent(3, "<label for=\"id\"><strong>Id</strong></label>\r\n                ");
            builder.AddMarkupContent(4, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">This is the unique ID for this WebHook and stored in each subscription as a reference.</small>\r\n                ");
            builder.OpenComponent<UIInputWithCopy>(5);
            builder.AddComponentParameter(6, "UniqueId", "id");
            builder.AddComponentParameter(7, "ContentValue", gItem.id);
            builder.AddComponentParameter(8, "ContentValueChanged", EventCallback.Factory.Create<string>(this, (string value) => gItem.id = value));
            // IsDisabled is passed as the string "true", so the id is shown read-only. The change
            // callback would still write to gItem.id if raised.
            builder.AddComponentParameter(9, "IsDisabled", "true");
            builder.CloseComponent();
            AddValidationMessage(builder, 10, () => gItem.id);
            builder.CloseElement();

            // Name
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "mt-3");
            builder.AddMarkupContent(14, "<label for=\"name\"><strong>WebHook Name</strong></label>\r\n                ");
            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "type", "text");
            builder.AddAttribute(17, "class", "form-control");
            builder.AddAttribute(18, "id", "name");
            builder.AddAttribute(19, "placeholder", " ");
            // Expanded form of a two-way bind. The value attribute comes from gItem.name, the
            // onchange binder writes the new text back, and SetUpdatesAttributeName tells the
            // renderer that this event updates value, so the DOM and the model stay aligned.
            builder.AddAttribute(20, "value", BindConverter.FormatValue(gItem.name));
            builder.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => gItem.name = value, gItem.name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            AddValidationMessage(builder, 22, () => gItem.name);
            builder.CloseElement();

            // Description
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "mt-3");
            builder.AddMarkupContent(26, "<label for=\"description\">Description</label>\r\n                ");
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "text");
            builder.AddAttribute(29, "class", "form-control");
            builder.AddAttribute(30, "id", "description");
            // Bound the same way as name, but no validation message is rendered for this field.
            builder.AddAttribute(31, "value", BindConverter.FormatValue(gItem.description));
            builder.AddAttribute(32, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => gItem.description = value, gItem.description));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            // System
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "mt-3");
            builder.AddMarkupContent(35, "<label for=\"system\"><strong>System</strong></label>\r\n                ");
            builder.AddMarkupContent(36, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">\r\n                    Type in one of our internal systems like GSDCost, VisionPLM, FRPCloud, FRFCut  and press Enter. You can add multiple systems.\r\n                </small>\r\n                ");
            builder.OpenComponent<UITagsInput>(37);
            // The input receives the list, not gItem.system; the change callback is what turns the
            // edited list back into the stored string.
            builder.AddComponentParameter(38, "Tags", system);
            builder.AddComponentParameter(39, "TagsChanged", EventCallback.Factory.Create<List<string>>(this, OnSystemChanged));
            builder.AddComponentParameter(40, "UniqueId", "system");
            builder.CloseComponent();
            // The message targets gItem.system, the joined string, so it reflects whatever
            // OnSystemChanged last wrote there.
            AddValidationMessage(builder, 41, () => gItem.system);
            builder.CloseElement();

            // Payload
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "mt-3");
            builder.AddMarkupContent(45, "<label for=\"payload\">Payload</label>\r\n                ");
            builder.AddMarkupContent(46, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">\r\n                    The webhook payload includes the following content in the BODY. Please keep in mind that this is an example.\r\n                </small>\r\n                ");
            builder.OpenComponent<UICodeInput>(47);
            builder.AddComponentParameter(48, "UniqueId", "payload");
            // Bound to decodedPayload rather than to the model, so edits here are not validated
            // and reach gItem only when Save encodes them.
            builder.AddComponentParameter(49, "ContentValue", decodedPayload);
            builder.AddComponentParameter(50, "Heading", "JSON");
            builder.AddComponentParameter(51, "ContentValueChanged", EventCallback.Factory.Create<string>(this, (string value) => decodedPayload = value));
            builder.AddComponentParameter(52, "InlineStyle", "height: 350px;");
            builder.CloseComponent();
            builder.CloseElement();

            // Content type
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "mt-3");
            builder.AddMarkupContent(55, "<label for=\"contentType\">Content Type</label>\r\n                ");
            builder.AddMarkupContent(56, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">\r\n                    The Content-Type representation header is used to indicate the original media type of the resource (prior to any content encoding applied for sending). In responses,\r\n                    a Content-Type header provides the client with the actual content type of the returned content. <a href=\"https://www.iana.org/assignments/media-types/media-types.xhtml\" target=\"_blank\"> media types</a></small>\r\n                ");
            builder.OpenElement(57, "input");
            builder.AddAttribute(58, "type", "text");
            builder.AddAttribute(59, "class", "form-control");
            builder.AddAttribute(60, "id", "contentType");
            builder.AddAttribute(61, "placeholder", "application/json");
            builder.AddAttribute(62, "value", BindConverter.FormatValue(gItem.contentType));
            builder.AddAttribute(63, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => gItem.contentType = value, gItem.contentType));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            // Tags
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "mt-3");
            builder.AddMarkupContent(66, "<label for=\"tags\">Tags</label>\r\n                ");
            builder.AddMarkupContent(67, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">\r\n                    Multiple tags allow for additional meta data e.g. Owner : Jane Doe &lt;Enter&gt;\r\n                </small>\r\n                ");
            builder.OpenComponent<UITagsInput>(68);
            builder.AddComponentParameter(69, "Tags", tags);
            builder.AddComponentParameter(70, "TagsChanged", EventCallback.Factory.Create<List<string>>(this, OnTagsChanged));
            builder.AddComponentParameter(71, "UniqueId", "tags");
            builder.CloseComponent();
            builder.CloseElement();

            // Expected response
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "mt-3");
            builder.AddMarkupContent(74, "<label for=\"response\">Expected Respons from your Server</label>\r\n                <small class=\"form-text text-muted\" style=\"margin-bottom:10px;\"></small>\r\n                ");
            builder.OpenComponent<UICodeInput>(75);
            builder.AddComponentParameter(76, "UniqueId", "response");
            // Unlike the payload, the response text is written straight to gItem.response with no
            // encoding.
            builder.AddComponentParameter(77, "ContentValue", gItem.response);
            builder.AddComponentParameter(78, "Heading", "HTTP Response");
            builder.AddComponentParameter(79, "ContentValueChanged", EventCallback.Factory.Create<string>(this, (string value) => gItem.response = value));
            builder.CloseComponent();
            builder.CloseElement();

            // Delete, Save and the delete confirmation modal exist only in this branch, so
            // confirmModal is captured only for users allowed to modify the gallery.
            if (UserAuthorisedToModifyGallery)
            {
                builder.OpenElement(80, "div");
                builder.AddAttribute(81, "style", "display: flex; justify-content: flex-end; gap: 0.5em;margin-top: 1rem !important;");

                builder.OpenElement(82, "button");
                builder.AddAttribute(83, "type", "button");
                builder.AddAttribute(84, "class", "btn btn-outline-danger");
                // Reads gItem.id when clicked and opens the confirm modal. No request is sent
                // until the modal reports confirmation through HandleConfirmDelete.
                builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PromptDeleteAndThenExecute(gItem.id)));
                builder.AddAttribute(86, "data-qa", "DeleteGalleryItem-Button");
                builder.AddMarkupContent(87, "<i class=\"fa fa-trash\" aria-hidden=\"true\"></i>");
                builder.CloseElement();

                builder.AddMarkupContent(88, "\r\n                    ");

                builder.OpenElement(89, "button");
                builder.AddAttribute(90, "type", "button");
                builder.AddAttribute(91, "class", "btn btn-success");
                // Calls UpdateGalleryItem directly instead of submitting the form, and the default
                // click action is prevented as well.
                builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateGalleryItem));
                builder.AddAttribute(93, "data-qa", "UpdateGalleryItem-Button");
                builder.AddEventPreventDefaultAttribute(94, "onclick", true);
                builder.AddContent(95, "Save");
                builder.CloseElement();

                builder.CloseElement();

                builder.OpenComponent<UIModalDeleteConfirm>(96);
                // The two callbacks differ. ConfirmDelete runs ConfirmDeleteHandler, which only
                // hides the dialog through script, while OnConfirmed hides it through the
                // component and then deletes the item.
                builder.AddComponentParameter(97, "ConfirmDelete", EventCallback.Factory.Create<string>(this, ConfirmDeleteHandler));
                builder.AddComponentParameter(98, "OnConfirmed", EventCallback.Factory.Create<string>(this, HandleConfirmDelete));
                // Stores the rendered modal instance so Show and Hide can be called on it; the
                // field is assigned during rendering of this branch.
                builder.AddComponentReferenceCapture(99, value => confirmModal = (UIModalDeleteConfirm)value);
                builder.CloseComponent();
            }

            // Heading and body are passed as RenderFragments, and each fragment builds its own
            // tree with its own sequence numbers.
            builder.OpenComponent<UINotesBlock>(100);
            builder.AddAttribute(101, "Heading", (RenderFragment)(headingBuilder => headingBuilder.AddContent(102, "Notes :")));
            builder.AddAttribute(103, "BodyContent", (RenderFragment)(bodyBuilder => bodyBuilder.AddMarkupContent(104,
                "<p>\r\n"
                + "                        Fabrikam's infrastructure will make three (3) attempts to deliver the payload to your designated endpoint.\r\n"
                + "                        The process is considered successful upon receiving an HTTP 200 response from your system. In case of three consecutive\r\n"
                + "                        failures, we will log the failure (available in the logs) and the event will not be available for resending.\r\n"
                + "                        If we observe repeated failures to your endpoint, the system will back off and disable the webhook until a successful\r\n"
                + "                        manual test is performed. We believe this practice ensures optimal sequencing of our infrastructure\r\n"
                + "                    </p>")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a ValidationMessage for one string field, using two sequence numbers: sequence
        /// and sequence plus one. The expression must be a member access on the EditContext's model
        /// (gItem), so that its field matches the messages the validator stores.
        /// </summary>
        private static void AddValidationMessage(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field)
        {
            builder.OpenComponent<ValidationMessage<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs before the form can appear: it checks the claim, obtains the item, then derives the
        /// plain-text payload and the two lists. Any exception is shown as a toast instead of
        /// propagating, and the EditContext is built afterwards only if an item exists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Important :

            // We want to dynamically STOP the Edit process
            // When a Non-Owner of the organisation joins the gallery
            // they will only be able to view the gallery item


            try
            {
                // Is the current user authorised to modify the gallery?
                this.UserAuthorisedToModifyGallery = await this.ClaimsHelper.DoesCurrentUserHaveClaimAsync("cd_organisation_id", "ac7f496e-7e36-45de-99e0-de649881fbac");


                // "New" or "NEW" also matches after lowercasing. The new item gets a random GUID
                // as its id, and a name made of fourteen UTC digits, year to second, followed by
                // "New".
                if (Id.ToLower() == "new")
                {
                    gItem = new GalleryItemDTO {
                        id = Guid.NewGuid().ToString(),
                        name = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "New"
                    };
                } else
                { 
                    // A null result means the call returned no item, so the page shows an error
                    // toast and goes back to the list. A non-success status code throws from
                    // GetFromJsonAsync and lands in the catch instead.
                    gItem = await http.GetFromJsonAsync<GalleryItemDTO>("api/gallery/" + Id);
                    if (gItem == null)
                    {
                        ToastService.ShowError("Failed to load gallery item. with id=" + Id, "Could not find it");
                        navigation.NavigateTo("/gallery");
                        return;
                    }
                }

                // Decodes once per load; the reverse step happens in UpdateGalleryItem.
                decodedPayload = FieldHelper.DecodeBase64(gItem.payloadExample);


                // Empty pieces are dropped, so an empty string gives an empty list and no stray
                // comma is joined in later. A value such as "A,B" gives ["A", "B"].
                system = gItem.system.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                tags = gItem.tags.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            catch (Exception ex)
            {
                ToastService.ShowError("Error: " + ex.Message, "Something went wrong on our side.");
            }
            
            // Placed after the try, so an exception thrown after gItem is assigned, such as in
            // decoding or splitting, still leaves a form to show. If gItem is null, the page
            // renders Loading.
            if (gItem != null) editContext = new EditContext(gItem);
        }

        /// <summary>
        /// Replaces the list and rewrites the stored string. For example, ["A", "B"] becomes "A,B",
        /// and an empty list becomes an empty string; the split in OnInitializedAsync reverses
        /// this.
        /// </summary>
        void OnSystemChanged(List<string> newSystems)
        {
            system = newSystems;

            gItem.system = string.Join(",", newSystems);
        }

        /// <summary>
        /// Same pairing as OnSystemChanged: the list drives the tags input, and the joined string
        /// on gItem is what gets posted.
        /// </summary>
        void OnTagsChanged(List<string> newTags)
        {
            tags = newTags;

            gItem.tags = string.Join(",", tags);
        }

        /// <summary>
        /// Validates first, so an invalid form never reaches the encoding step or the API. The info
        /// toast is shown before the check, so it appears on both outcomes.
        /// </summary>
        private async Task UpdateGalleryItem()
        {

            var valid = editContext.Validate();

            ToastService.ShowInfo("Validating your input, preparing for save.", "");

            if (!valid)
            {
                var messages = editContext.GetValidationMessages();           // IEnumerable<string>
                var errorText = string.Join(" ", messages);                   // join them for the toast
                ToastService.ShowError("Validation Error", errorText);

                return; // bail out before calling the API
            }

            // Writes the edited plain text back as Base64 just before posting. If the request then
            // fails, gItem already holds the new encoding, and a second Save encodes the same text
            // again.
            gItem.payloadExample = FieldHelper.EncodeBase64(decodedPayload);

            //Encode ^ that

            HttpResponseMessage response = await http.PostAsJsonAsync("api/gallery/" + Id, gItem);
            // The post goes to the route Id, not gItem.id, so a new item is posted under the same
            // "new" segment the page was opened with. Success returns to the list; any other
            // status shows a fixed toast with no detail from the response.
            if (response.IsSuccessStatusCode)
            {
                ToastService.ShowSuccess("Saved.", "");
                navigation.NavigateTo("/gallery");
            }
            else
            {
                ToastService.ShowError("Failed to save, make sure you have filled in all the required fields like Name and System.", "Field Validation");
            }
        }

        /// <summary>
        /// Sends a DELETE for the given id. This path starts with a slash, so it resolves from the
        /// host root of the client's base address, while the load and save paths resolve relative
        /// to that address.
        /// </summary>
        private async Task DeleteGalleryItemAsync(string id)
        {
            ToastService.ShowInfo("Preparing to remove item.", "");
            HttpResponseMessage response = await http.DeleteAsync("/api/gallery/" + id);

            if (response.IsSuccessStatusCode)
            {
                ToastService.ShowSuccess("Item removed.", "");
                navigation.NavigateTo("/gallery");
            } else
            {
                ToastService.ShowError("Failed to delete item.", "Error");
            }
        }


        /// <summary>
        /// Assigned by the reference capture in BuildFormFields, and null until the authorised
        /// branch has rendered.
        /// </summary>
        private UIModalDeleteConfirm confirmModal;

        //Delete component request
        private void DeletePrompt(string id)
        {
            // Same action as PromptDeleteAndThenExecute: it opens the modal for the given id.
            confirmModal.Show(id);
        }

        private async Task ConfirmDeleteHandler(string id)
        {
            // Hides the element with id confirmDeleteModal through a jQuery modal call evaluated
            // in the page; it deletes nothing itself.
            await JSRuntime.InvokeVoidAsync("eval", "$('#confirmDeleteModal').modal('hide');");
        }

        private void PromptDeleteAndThenExecute(string id)
        {
            // Only opens the modal. The actual delete waits for the OnConfirmed callback, which
            // runs HandleConfirmDelete.
            confirmModal.Show(id);
        }

        /// <summary>
        /// Hides the modal before awaiting the delete, so the dialog closes even while the request
        /// is pending. The outcome is reported by the toasts in DeleteGalleryItemAsync.
        /// </summary>
        private async Task HandleConfirmDelete(string id)
        {
            // hide the modal
            confirmModal.Hide();
            // then remove the item
            await DeleteGalleryItemAsync(id);
        }


        /// <summary>
        /// Reached only through the EditForm's own submit. It shows one generic message, while the
        /// per-field messages come from the ValidationMessage components.
        /// </summary>
        void HandleInvalidSubmit(EditContext context)
        {
            ToastService.ShowError("Error", "Please review the validation summary.");
        }
    }
}
