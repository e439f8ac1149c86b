/*
 * Renders an authorized page that loads, edits, tests and deletes one webhook subscription,
 * building its form by hand on a RenderTreeBuilder. OnInitializedAsync either creates a fresh
 * SubscriptionItemDTO or fetches one over HTTP into _item. BuildRenderTree shows a Loading
 * component until _item is set, then an EditForm whose content, built by BuildFormContent, binds
 * straight to _item's fields. Saving goes through the form's validation to UpdateItem, which posts
 * the whole object, and the Test button posts it to a test endpoint behind a per-instance attempt
 * counter. Deleting and choosing a webhook go through two modal components captured by reference,
 * whose confirm callbacks call back into this class.
 */
using Blazored.Toast.Services;
using EvsaTecDesignLanguage.Blazor.Components.Shared;
using CyvaVel.Blazor.Client.Components;
using CyvaVel.Blazor.Client.Helpers;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;


namespace CyvaVel.Blazor.Client.Pages
{
    /// <summary>
    /// The {id} route segment binds to Id. The value "new", in any letter case, starts a blank
    /// subscription instead of loading a stored one.
    /// </summary>
    [Authorize]
    [Route("/subscription/{id}")]
    public class SupscriptionItem : ComponentBase
    {

        [Parameter]
        public string Id { get; set; }

        /// <summary>
        /// Stays null until OnInitializedAsync assigns it, and stays null if loading throws.
        /// BuildRenderTree checks it to choose between the Loading placeholder and the form, so
        /// nothing under BuildFormContent runs while it is null.
        /// </summary>
        SubscriptionItemDTO _item { get; set; }


        /// <summary>
        /// Every outcome reported by this page (load failure, save, delete, test, invalid submit)
        /// is shown as a toast through this service.
        /// </summary>
        [Inject] private IToastService ToastService { get; set; }
        [Inject] private ClaimsHelper ClaimsHelper { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }
        [Inject] NavigationManager navigation { get; set; }

        [Inject] HttpClient http { get; set; }

        /// <summary>
        /// Holds the outcome of the last test run. It is written by TestWebHook and shown under the
        /// Test button on the next render.
        /// </summary>
        string testMessage = string.Empty;

        /// <summary>
        /// Counts test attempts made by this component instance. It is only ever incremented, and a
        /// new instance of the page starts again at 0.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Both modal references are filled by AddComponentReferenceCapture during rendering. They
        /// are only used from click handlers on elements of that same render, so they are set by
        /// the time a user can click.
        /// </summary>
        UIModalDeleteConfirm confirmModal;
        UIModalChooseWebHook confirmUpdate;

        /// <summary>
        /// The numeric first argument of every builder call is a sequence number that the
        /// render-tree diff uses to match frames between renders. Each call site keeps a fixed
        /// number, so reordering calls without keeping their numbers changes how updates are
        /// diffed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Static breadcrumb markup emitted as a single frame. The Subscriptions crumb links
            // back to /subscription, the same page that saving and deleting navigate to.
            builder.AddMarkupContent(0, "<nav aria-label=\"breadcrumb\" class=\"full-width\"><ol class=\"breadcrumb m-0 pl-5\"><li class=\"breadcrumb-item\"><a href data-qa=\"Home-Breadcrumb\">Home</a></li>\r\n        <li class=\"breadcrumb-item\"><a href=\"/subscription\" data-qa=\"Subscriptions-Breadcrumb\">Subscriptions</a></li>\r\n        <li class=\"breadcrumb-item active\" aria-current=\"page\" data-qa=\"About-Breadcrumb\">Subscription</li></ol></nav>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mt-4");
            builder.AddAttribute(3, "style", "overflow:auto; max-width: 768px");

            if (_item is null)
            {
                builder.OpenComponent<Loading>(4);
                builder.CloseComponent();
            }
            else
            {
                // The EditForm's model is the same _item instance that the inputs below mutate, so
                // validation sees the edits directly without any copy step.
                builder.OpenComponent<EditForm>(5);
                builder.AddComponentParameter(6, "Model", _item);
                builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateItem));
                builder.AddComponentParameter(8, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
                // The form's context argument is ignored, and the method group BuildFormContent is
                // converted to a RenderFragment. Because this branch only runs when _item is
                // non-null, BuildFormContent can dereference _item freely.
                builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Enables validation from data-annotation attributes on the model. The
            // ValidationMessage components further down show the per-field messages it produces.
            builder.OpenComponent<DataAnnotationsValidator>(10);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n            ");

            // Subscription id
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "mb-3");
            builder.AddMarkupContent(14, "<label for=\"subscriptionId\"><strong>ID</strong></label>\r\n                ");
            builder.AddMarkupContent(15, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">This ID will be included in the header field labeled 'X-CD-WEBHOOK-SUBSCRIPTION-ID'.</small>\r\n                ");
            builder.OpenComponent<UIInputWithCopy>(16);
            builder.AddComponentParameter(17, "UniqueId", "subscriptionId");
            builder.AddComponentParameter(18, "ContentValue", _item.id);
            // Changes reported by the copy component are written back to _item.id, although the
            // field is rendered as disabled.
            builder.AddComponentParameter(19, "ContentValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _item.id = value));
            builder.AddComponentParameter(20, "IsDisabled", "true");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n\r\n            ");

            // Name
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "mb-3");
            builder.AddMarkupContent(24, "<label for=\"name\"><strong>Name</strong></label>\r\n                ");
            builder.AddMarkupContent(25, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">This unique name for your WebHook subscription.</small>\r\n                ");
            builder.OpenElement(26, "input");
            builder.AddAttribute(27, "type", "text");
            builder.AddAttribute(28, "class", "form-control");
            builder.AddAttribute(29, "id", "name");
            builder.AddAttribute(30, "required");
            builder.AddAttribute(31, "placeholder", " ");
            builder.AddAttribute(32, "value", BindConverter.FormatValue(_item.name));
            // CreateBinder writes the text into _item.name on the change event, which fires when
            // the field is committed rather than on every keystroke. SetUpdatesAttributeName on
            // the next line tells the renderer that this handler keeps the "value" attribute in
            // sync, so a re-render does not overwrite what the user typed.
            builder.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _item.name = value, _item.name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n                ");
            builder.OpenComponent<ValidationMessage<string>>(35);
            // The expression identifies _item.name as the field whose validation messages appear
            // here. It must point at the same member that the input binds to.
            builder.AddComponentParameter(36, "For", (Expression<Func<string>>)(() => _item.name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n\r\n            ");

            // Description
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "mb-3");
            builder.AddMarkupContent(40, "<label for=\"description\">Description</label>\r\n                ");
            builder.OpenElement(41, "textarea");
            builder.AddAttribute(42, "class", "form-control");
            builder.AddAttribute(43, "id", "description");
            builder.AddAttribute(44, "required");
            builder.AddAttribute(45, "rows", "4");
            builder.AddAttribute(46, "value", BindConverter.FormatValue(_item.description));
            builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _item.description = value, _item.description));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n                ");
            builder.OpenComponent<ValidationMessage<string>>(49);
            builder.AddComponentParameter(50, "For", (Expression<Func<string>>)(() => _item.description));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(51, "\r\n\r\n            ");

            // Associated webhook
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "mb-3");
            builder.AddMarkupContent(54, "<label for=\"webhook\"><strong>Associated WebHook</strong></label>\r\n                ");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "style", "display:flex; justify-content: space-between;");
            builder.OpenElement(57, "span");
            builder.OpenElement(58, "span");
            builder.AddAttribute(59, "class", "badge badge-pill badge-primary");
            // Reads through _item.webHook, so webHook must be non-null. That is why the new-item
            // path in OnInitializedAsync creates an empty WebHookDetail.
            builder.AddContent(60, _item.webHook.system);
            builder.CloseElement();
            builder.AddContent(61, " ");
            builder.AddContent(62, _item.webHook.name);
            builder.CloseElement();
            builder.AddMarkupContent(63, "\r\n                    ");
            builder.OpenElement(64, "button");
            builder.AddAttribute(65, "class", "btn btn-outline-danger");
            builder.AddAttribute(66, "type", "button");
            // Opens the webhook chooser modal for the current item. The chosen webhook comes back
            // through HandleConfirmUpdate.
            builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateWebHookPrompt(_item)));
            builder.AddContent(68, "Change");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\r\n\r\n            ");

            // Enabled toggle
            builder.OpenComponent<UIToggleButton>(70);
            // The toggle's value flows one way in from _item.enabled and back through
            // ValueChanged. The callback's receiver is this component, so the page re-renders
            // after each change.
            builder.AddComponentParameter(71, "Value", _item.enabled);
            builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _item.enabled = value));
            builder.CloseComponent();
            builder.AddMarkupContent(73, "\r\n\r\n            ");

            // Hash secret
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "mb-3");
            builder.AddMarkupContent(76, "<label for=\"hash\">X-CD-WEBHOOK-HASH</label>\r\n                ");
            builder.AddMarkupContent(77, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">Select the secret to be used to create the hash in this Header meta tag.</small>\r\n                ");
            builder.OpenElement(78, "select");
            builder.AddAttribute(79, "class", "custom-select");
            builder.AddAttribute(80, "id", "hash");
            builder.AddAttribute(81, "value", BindConverter.FormatValue(_item.hashSecret));
            // Uses oninput rather than onchange, so _item.hashSecret takes the option's value
            // ("Primary" or "Backup") as soon as an option is picked. New items start on
            // "Primary".
            builder.AddAttribute(82, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _item.hashSecret = value, _item.hashSecret));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(83, "option");
            builder.AddAttribute(84, "value", "Primary");
            builder.AddContent(85, "Primary Secret");
            builder.CloseElement();
            builder.AddMarkupContent(86, "\r\n                    ");
            builder.OpenElement(87, "option");
            builder.AddAttribute(88, "value", "Backup");
            builder.AddContent(89, "Backup Secret");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(90, "\r\n\r\n            ");

            // Custom header content
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "mb-3");
            builder.AddMarkupContent(93, "<label for=\"custom\">X-CD-WEBHOOK-CUSTOM</label>\r\n                ");
            builder.AddMarkupContent(94, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">You can store your own content in this Header meta tag.</small>\r\n                ");
            builder.OpenElement(95, "input");
            builder.AddAttribute(96, "type", "text");
            builder.AddAttribute(97, "class", "form-control");
            builder.AddAttribute(98, "id", "custom");
            builder.AddAttribute(99, "value", BindConverter.FormatValue(_item.custom));
            builder.AddAttribute(100, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _item.custom = value, _item.custom));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(101, "\r\n\r\n            ");

            // Destination
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "style", "background-color: #90a8ef3d; padding: 1.5em;");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "mb-3");
            builder.AddMarkupContent(106, "<label for=\"destination-format\"><strong>Destination Format</strong></label>\r\n                    ");
            builder.AddMarkupContent(107, "<small class=\"form-text text-muted\" style=\"margin-bottom: 10px;\">This webhook payload can be sent in different formats</small>");

            // Each tuple is a stored format value paired with its display label. The value is also
            // reused as the radio's element id so that the label's "for" attribute points at its
            // radio.
            var optionFormats = new List<(string, string)>
            {
                ("standard-json", "Standard JSON payload"),
                ("teams-json", "Teams Channel payload"),
                ("slack-json", "Slack Channel payload")
            };

            // InputRadioGroup, like other input components, needs ValueExpression to identify the
            // field in the EditContext; it throws when ValueExpression is missing. Value and
            // ValueChanged carry the two-way binding to _item.destinationInfo.format.
            builder.OpenComponent<InputRadioGroup<string>>(108);
            builder.AddComponentParameter(109, "Name", "destination-format");
            builder.AddComponentParameter(110, "Value", _item.destinationInfo.format);
            builder.AddComponentParameter(111, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _item.destinationInfo.format = value));
            builder.AddComponentParameter(112, "ValueExpression", (Expression<Func<string>>)(() => _item.destinationInfo.format));
            builder.AddComponentParameter(113, "ChildContent", (RenderFragment)(radioBuilder =>
            {
                // The loop reuses the same sequence numbers on every iteration. The diff then
                // matches radios by position, which holds as long as the list is fixed, as it is
                // here.
                foreach (var e in optionFormats)
                {
                    radioBuilder.OpenComponent<InputRadio<string>>(114);
                    radioBuilder.AddComponentParameter(115, "id", e.Item1);
                    radioBuilder.AddComponentParameter(116, "Value", e.Item1);
                    radioBuilder.CloseComponent();
                    radioBuilder.AddMarkupContent(117, "\r\n                            ");
                    radioBuilder.OpenElement(118, "label");
                    radioBuilder.AddAttribute(119, "class", "form-check-label");
                    radioBuilder.AddAttribute(120, "for", e.Item1);
                    radioBuilder.AddContent(121, e.Item2);
                    radioBuilder.CloseElement();
                    radioBuilder.AddMarkupContent(122, "\r\n                            <br>");
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(123, "\r\n\r\n                ");

            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "mb-3");
            builder.AddMarkupContent(126, "<label for=\"your-url\"><strong>URL</strong></label>\r\n                    ");
            builder.AddMarkupContent(127, "<small class=\"form-text text-muted\" style=\"margin-bottom:10px;\">\r\n                        The URL that will receive the POST request.\r\n                    </small>\r\n                    ");
            builder.OpenElement(128, "input");
            builder.AddAttribute(129, "type", "text");
            builder.AddAttribute(130, "class", "form-control");
            builder.AddAttribute(131, "id", "your-url");
            builder.AddAttribute(132, "value", BindConverter.FormatValue(_item.destinationInfo.url));
            builder.AddAttribute(133, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _item.destinationInfo.url = value, _item.destinationInfo.url));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(134, "\r\n                    ");
            builder.OpenComponent<ValidationMessage<string>>(135);
            builder.AddComponentParameter(136, "For", (Expression<Func<string>>)(() => _item.destinationInfo.url));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(137, "\r\n\r\n                ");

            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "mb-3");
            builder.AddMarkupContent(140, "<label for=\"your-secret\">Your Server Secret</label>\r\n                    ");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "style", "display:flex");
            builder.OpenElement(143, "select");
            builder.AddAttribute(144, "class", "custom-select");
            builder.AddAttribute(145, "id", "your-secret-type");
            builder.AddAttribute(146, "style", "max-width:30%");
            // Picks how the server secret is delivered: "None", "QueryCode" or "Header". As with
            // the hash select, oninput updates _item.destinationInfo.secretType immediately.
            builder.AddAttribute(147, "value", BindConverter.FormatValue(_item.destinationInfo.secretType));
            builder.AddAttribute(148, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _item.destinationInfo.secretType = value, _item.destinationInfo.secretType));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(149, "option");
            builder.AddAttribute(150, "value", "None");
            builder.AddContent(151, "None");
            builder.CloseElement();
            builder.AddMarkupContent(152, "\r\n                            ");
            builder.OpenElement(153, "option");
            builder.AddAttribute(154, "value", "QueryCode");
            builder.AddContent(155, "Query Parameter : code=");
            builder.CloseElement();
            builder.AddMarkupContent(156, "\r\n                            ");
            builder.OpenElement(157, "option");
            builder.AddAttribute(158, "value", "Header");
            builder.AddContent(159, "Header (Name : Value)");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(160, "\r\n                        ");
            builder.OpenElement(161, "input");
            builder.AddAttribute(162, "type", "text");
            builder.AddAttribute(163, "class", "form-control");
            builder.AddAttribute(164, "id", "your-secret");
            builder.AddAttribute(165, "value", BindConverter.FormatValue(_item.destinationInfo.secret));
            builder.AddAttribute(166, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _item.destinationInfo.secret = value, _item.destinationInfo.secret));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(167, "\r\n\r\n\r\n            ");

            // Testing
            builder.OpenElement(168, "div");
            builder.AddAttribute(169, "class", "mt-4");
            builder.OpenElement(170, "blockquote");
            builder.AddAttribute(171, "class", "coats-blockquote");
            builder.AddAttribute(172, "style", "background-color: #dadada3b; padding: 1em;");
            builder.AddMarkupContent(173, "<h5>Testing :</h5>\r\n                    ");
            builder.AddMarkupContent(174, "<p>\r\n                        When executing a test, a default payload will be dispatched, accompanied by an extra header metadata named\r\n                        \"X-CD-WEBHOOK-TEST\" that contains a timestamp. Ensure that your processing code accounts for this header.\r\n                        Be aware that the testing capability will be deactivated if more than 10 tests are conducted within an hour.\r\n                    </p>\r\n                    ");
            builder.OpenElement(175, "button");
            builder.AddAttribute(176, "class", "btn btn-warning");
            builder.AddAttribute(177, "type", "button");
            // Runs TestWebHook with the current, possibly unsaved, state of _item. The next line
            // suppresses the browser's default click action.
            builder.AddAttribute(178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TestWebHook()));
            builder.AddEventPreventDefaultAttribute(179, "onclick", true);
            builder.AddContent(180, "Test");
            builder.CloseElement();
            builder.AddMarkupContent(181, "\r\n                    ");
            builder.OpenElement(182, "p");
            builder.AddAttribute(183, "class", "mt-3");
            // Shows testMessage from the last TestWebHook run. The text is empty until the first
            // test.
            builder.AddContent(184, testMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(185, "\r\n\r\n            ");

            // Actions
            builder.OpenElement(186, "div");
            builder.AddAttribute(187, "style", "display: flex; justify-content: flex-end; gap: 0.5em;margin-top: 1rem !important; margin-bottom: 1rem;");
            builder.OpenElement(188, "button");
            builder.AddAttribute(189, "type", "button");
            builder.AddAttribute(190, "class", "btn btn-outline-danger");
            builder.AddAttribute(191, "data-qa", "DeleteSubscriptionItem-Button");
            // Passes the item's id to DeletePrompt. The actual DELETE only happens once the modal
            // raises OnConfirmed, which reaches HandleConfirmDelete.
            builder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeletePrompt(_item.id)));
            builder.AddMarkupContent(193, "<i class=\"fa fa-trash\" aria-hidden=\"true\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(194, "\r\n                ");
            builder.OpenElement(195, "button");
            // A submit button: the EditForm validates _item first and calls UpdateItem through
            // OnValidSubmit, or HandleInvalidSubmit when validation fails.
            builder.AddAttribute(196, "type", "submit");
            builder.AddAttribute(197, "class", "btn btn-success");
            builder.AddAttribute(199, "data-qa", "UpdateItem-Button");
            builder.AddContent(201, "Save");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(202, "\r\n\r\n            ");

            // Modals
            builder.OpenComponent<UIModalDeleteConfirm>(203);
            // ConfirmDelete hides the Bootstrap modal through JS interop, and OnConfirmed runs the
            // hide-then-delete sequence in HandleConfirmDelete.
            builder.AddComponentParameter(204, "ConfirmDelete", EventCallback.Factory.Create<string>(this, ConfirmDeleteHandler));
            builder.AddComponentParameter(205, "OnConfirmed", EventCallback.Factory.Create<string>(this, HandleConfirmDelete));
            builder.AddComponentReferenceCapture(206, value => confirmModal = (UIModalDeleteConfirm)value);
            builder.CloseComponent();
            builder.AddMarkupContent(207, "\r\n\r\n            ");

            builder.OpenComponent<UIModalChooseWebHook>(208);
            // The chooser receives the same _item instance the form edits. The chosen webhook is
            // copied back into it by HandleConfirmUpdate through OnConfirmed.
            builder.AddComponentParameter(209, "SubscriptionModel", _item);
            builder.AddComponentParameter(210, "ConfirmUpdate", EventCallback.Factory.Create<string>(this, ConfirmUpdateHandler));
            builder.AddComponentParameter(211, "OnConfirmed", EventCallback.Factory.Create<GalleryItemDTO>(this, HandleConfirmUpdate));
            builder.AddComponentReferenceCapture(212, value => confirmUpdate = (UIModalChooseWebHook)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Both paths assign _item, and the component re-renders after this task completes,
        /// replacing Loading with the form. Any exception, including a failed GET, is reported as a
        /// toast and leaves _item null, so the page keeps showing Loading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            

            try
            {
                // Compared in lowercase, so "new", "New" or "NEW" all create a fresh item instead
                // of requesting one.
                if (Id.ToLower() == "new")
                {
                    // The GUID string is used both as the id and inside the default name. For
                    // example, a GUID of abc... yields id "abc..." and name "New-abc...".
                    var newId = Guid.NewGuid().ToString().ToLower();
                    _item = new SubscriptionItemDTO
                    {
                        id = newId,
                        name = $"New-{newId}",
                        docType = "Subscription",
                        hashSecret = "Primary",
                        webHook = new WebHookDetail()
                    };
                }
                else
                {
                    // GetFromJsonAsync throws on a non-success status code, which lands in the
                    // catch below.
                    _item = await http.GetFromJsonAsync<SubscriptionItemDTO>($"api/subscription/{Id}");
                }
            }
            catch (Exception ex)
            {
                ToastService.ShowError($"Error: {ex.Message}");
            }
        }


        /// <summary>
        /// Called by the EditForm only after validation passes. It posts the whole _item to
        /// api/subscription/{Id}; for a new item the route value is still "new" while the body
        /// carries the generated id. On success it navigates back to the list without forcing a
        /// reload, and on failure it stays on the page with the edits in place.
        /// </summary>
        private async Task UpdateItem()
        {
            ToastService.ShowInfo($"Validating your input, preparing for save.");

            var response = await http.PostAsJsonAsync($"api/subscription/{this.Id}", _item);
            if (response.IsSuccessStatusCode)
            {
                ToastService.ShowSuccess($"Saved.");
                navigation.NavigateTo($"/subscription", false, false);
            }
            else
            {
                ToastService.ShowError($"Your save attempt failed.");
            }
        }

        /// <summary>
        /// Sends the DELETE for the given id and, on success, navigates to the list. This path
        /// begins with a slash, so it resolves from the root of the client's base address host
        /// rather than under its path, unlike the other requests here.
        /// </summary>
        private async Task DeleteItemAsync(string id)
        {
            ToastService.ShowInfo($"Preparing to remove item.");

            var result = await http.DeleteAsync($"/api/subscription/{id}");

            if (result.IsSuccessStatusCode)
            {
                ToastService.ShowSuccess("Item removed.");

                navigation.NavigateTo($"/subscription", false, false);

            }
            else
            {
                ToastService.ShowError("Failed to delete item.", "Error");
            }


         
        }


        /// <summary>
        /// Opens the delete confirmation modal for the id. The modal later reports the same id
        /// through its callbacks.
        /// </summary>
        void DeletePrompt(string id)
        {
            this.confirmModal.Show(id);
        }

        /// <summary>
        /// Hides the element with id confirmDeleteModal by running a jQuery modal('hide') call
        /// through JS interop.
        /// </summary>
        private async Task ConfirmDeleteHandler(string id) 
        {
    
            await JSRuntime.InvokeVoidAsync("eval", $"$('#confirmDeleteModal').modal('hide');");
        }


        private void PromptDeleteAndThenExecute(string id)
        {
           this.confirmModal.Show(id);
        }

        /// <summary>
        /// Hides the modal before the request so it is not left open across a successful delete,
        /// which navigates away from this page.
        /// </summary>
        private async Task HandleConfirmDelete(string id)
        {
            confirmModal.Hide();
            await DeleteItemAsync(id);
        }

        /// <summary>
        /// Same jQuery hide as ConfirmDeleteHandler, but for the element with id
        /// confirmUpdateModal.
        /// </summary>
        private async Task ConfirmUpdateHandler(string id)
        {
            await JSRuntime.InvokeVoidAsync("eval", $"$('#confirmUpdateModal').modal('hide');");
        }

        /// <summary>
        /// Copies id, name and system from the chosen gallery item into the existing _item.webHook
        /// object instead of replacing it. The callback's receiver is this component, so the badge
        /// and name re-render afterwards. Nothing is persisted until the form is saved.
        /// </summary>
        void HandleConfirmUpdate(GalleryItemDTO webHook)
        {
            this._item.webHook.webHookId = webHook.id;
            this._item.webHook.name = webHook.name;
            this._item.webHook.system = webHook.system;

            confirmUpdate.Hide();
        }

        /// <summary>
        /// A null subscription does nothing. Otherwise the chooser is shown with that subscription
        /// and awaited.
        /// </summary>
        private async Task UpdateWebHookPrompt(SubscriptionItemDTO subscription)
        {
            if (subscription is not null)
            {
                await confirmUpdate.Show(subscription);
            }
        }

        /// <summary>
        /// The counter is raised before the check, so calls 1 to 10 send a request and call 11
        /// onward returns immediately with the warning. For example, on the eleventh click count
        /// becomes 11, 11 &gt; 10 holds, and no request is made. Every outcome is written to
        /// testMessage as well as toasted, so it also appears on the page.
        /// </summary>
        async Task TestWebHook()
        {
            count++;

            if (count > 10)
            {
                testMessage = $"Too many attempts, please try again in 1 hour.";

                ToastService.ShowWarning(testMessage);
                return;
            }

            ToastService.ShowInfo($"Preparing to send test message.");

            try
            {
                using CancellationTokenSource ct = new CancellationTokenSource(TimeSpan.FromSeconds(30));

                // Posts the current _item, including unsaved edits, to api/testwebhook/{Id}. For a
                // new item, Id is the route value "new".
                var result = await http.PostAsJsonAsync($"api/testwebhook/{Id}", this._item, ct.Token);
                if (result.IsSuccessStatusCode)
                {
                    // The timestamp uses UTC and DateTime's default, culture-dependent format.
                    testMessage = $"Test Message sent @ {DateTime.UtcNow.ToString()}";

                    ToastService.ShowSuccess(testMessage);
                }
                else
                {
                    // ReasonPhrase is the HTTP reason text of the response and may be empty.
                    testMessage = $"Test Message failed, {result.ReasonPhrase}";
                    ToastService.ShowWarning(testMessage);
                }
            }
            catch (OperationCanceledException)
            {
                testMessage = $"The request was timed out after 30 seconds.";
                ToastService.ShowWarning(testMessage);
            }
            catch (Exception ex)
            {
                testMessage = $"An error occurred, {ex.Message}";
                ToastService.ShowError(testMessage);
            }
            
        }

        /// <summary>
        /// Called by the EditForm when DataAnnotations validation fails, instead of UpdateItem, so
        /// nothing is posted. Per-field messages come from the ValidationMessage components.
        /// </summary>
        private void HandleInvalidSubmit(EditContext context)
        {
            ToastService.ShowError($"Please review the validation summary.", "Error");
        }




    }
}
