/*
 * Edits one UpdateTicketStatusDTO that applies a new status, a ticket action and a message to
 * several tickets at once, inside a ShiftEntityForm whose endpoint is derived from the list DTO
 * name. KeysAsJson becomes the item's ID list in OnInitialized. ListDTOName sets the ticket type
 * and the allowed statuses in OnParametersSet, which Blazor runs after OnInitialized and again on
 * each later parameter update. The form shows a count chip, a status select limited to that type,
 * a select of every ticket action and a message field, all bound two-way to the item.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using System.Text.Json;
using Tickets.Shared.DTOs.Shared;
using Tickets.Shared.Enums;
using static MudBlazor.Colors;
using Tickets.Shared.ConstantsAndLookups;

namespace Tickets.Web.Shared;

public class UpdateStatusForm: ShiftForm<UpdateStatusForm, UpdateTicketStatusDTO>
{
    [Inject] private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Starts empty, so the New Status select has no options until OnParametersSet sees a non-null
    /// ListDTOName.
    /// </summary>
    private List<TicketStatuses> FilteredTicketStatuses= new();

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The endpoint is the list DTO name with every "ListDTO" removed, so "VOCListDTO" becomes
        // "VOC/UpdateStatus", and a null ListDTOName throws here on render. Mode, TheItem and Key
        // are bound two-way, so the form can replace them and this component's fields follow.
        __Blazor.Tickets.Web.Shared.UpdateStatusForm.TypeInference.CreateShiftEntityForm_0(__builder, 0, 1, 
    
        $"{ListDTOName.Replace("ListDTO", "")}/UpdateStatus"
    
        , 2, 
    
    "Update"
    
    , 3, 
    
    ShiftSoftware.ShiftBlazor.Enums.FormOnSaveAction.CreateOrUpdateAndClose
    
    , 4, 
    
    "Update Status"
    
    , 5, 
    
    new UpdateTicketStatusDTOValidator()
    
    , 6, 
    Mode, 7, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::ShiftSoftware.ShiftBlazor.Enums.FormModes>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Mode = __value, Mode)), 8, 
    TheItem, 9, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Tickets.Shared.DTOs.Shared.UpdateTicketStatusDTO>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => TheItem = __value, TheItem)), 10, 
    Key, 11, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Object?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Key = __value, Key)), 12, (__builder2) => {
        __builder2.OpenComponent<global::MudBlazor.MudChip<System.String>>(13);
        __builder2.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            // Builds "1 Ticket Selected" for one ID and "3 Tickets Selected" for three. With a
            // null ID list the count renders as nothing and the null comparison is false, giving "
            // Tickets Selected".
            __builder3.AddContent(15, TheItem.Ids?.Count);
            __builder3.AddContent(16, " Ticket");
            __builder3.AddContent(17, TheItem.Ids?.Count == 1 ? "" : "s");
            __builder3.AddContent(18, " Selected");
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(19, "\n\n    ");
        __builder2.OpenComponent<global::MudBlazor.MudSelect<global::Tickets.Shared.Enums.TicketStatuses>>(20);
        __builder2.AddComponentParameter(21, "Label", (object)"New Status");
        __builder2.AddComponentParameter(22, "AnchorOrigin", (object)global::MudBlazor.Origin.BottomCenter);
        __builder2.AddComponentParameter(23, "For", (object)((global::System.Linq.Expressions.Expression<global::System.Func<global::Tickets.Shared.Enums.TicketStatuses>>)(() => TheItem.NewStatus)));
        __builder2.AddComponentParameter(24, "Value", (object)TheItem.NewStatus);
        __builder2.AddComponentParameter(25, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Tickets.Shared.Enums.TicketStatuses>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => TheItem.NewStatus = __value, TheItem.NewStatus)));
        __builder2.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            // Only statuses mapped to the current ticket type are offered, each labelled by
            // Describe().
            foreach (var status in FilteredTicketStatuses) {
                __Blazor.Tickets.Web.Shared.UpdateStatusForm.TypeInference.CreateMudSelectItem_1(__builder3, 27, 28, 
                
                                        status
                
                                        , 29, (__builder4) => {
                    __builder4.AddContent(30, 
                                        status.Describe()
                                        );
                }
                );
            }
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(31, "\n\n    ");
        __builder2.OpenComponent<global::MudBlazor.MudSelect<global::Tickets.Shared.Enums.TicketActions>>(32);
        __builder2.AddComponentParameter(33, "Label", (object)"Ticket Action");
        __builder2.AddComponentParameter(34, "AnchorOrigin", (object)global::MudBlazor.Origin.BottomCenter);
        __builder2.AddComponentParameter(35, "For", (object)((global::System.Linq.Expressions.Expression<global::System.Func<global::Tickets.Shared.Enums.TicketActions>>)(() => TheItem.TicketAction)));
        __builder2.AddComponentParameter(36, "Value", (object)TheItem.TicketAction);
        __builder2.AddComponentParameter(37, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Tickets.Shared.Enums.TicketActions>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => TheItem.TicketAction = __value, TheItem.TicketAction)));
        __builder2.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            // Unlike statuses, every TicketActions value is offered, whatever the ticket type.
            foreach (var action in Enum.GetValues<TicketActions>())
            {
                __Blazor.Tickets.Web.Shared.UpdateStatusForm.TypeInference.CreateMudSelectItem_2(__builder3, 39, 40, 
                
                                        action
                
                                        , 41, (__builder4) => {
                    __builder4.AddContent(42, 
                                        action.Describe()
                                        );
                }
                );
            };
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(43, "\n\n    ");
        // The message typed here is stored in the item's Description.
        __Blazor.Tickets.Web.Shared.UpdateStatusForm.TypeInference.CreateMudTextFieldExtended_3(__builder2, 44, 45, 
        "Message"
        , 46, 
        6
        , 47, (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => TheItem.Description), 48, TheItem.Description, 49, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => TheItem.Description = __value, TheItem.Description)));
    }
    , 50, (__value) => FormContainer = __value);
    }


    /// <summary>
    /// JSON array of ticket IDs, as serialized by UpdateStatusButton.
    /// </summary>
    [Parameter] public string KeysAsJson { get; set; }
    /// <summary>
    /// Name of the list DTO type, such as VOCListDTO, from which the ticket type and endpoint are
    /// taken.
    /// </summary>
    [Parameter] public string ListDTOName { get; set; }
    protected override void OnInitialized()
    {
        // Runs once. A null KeysAsJson makes Deserialize throw, while the text "null" leaves Ids
        // null.
        TheItem.Ids = JsonSerializer.Deserialize<List<string>>(KeysAsJson);
    }

    protected override void OnParametersSet()
    {
        if(ListDTOName != null)
        {
            // string.Replace removes every occurrence, not only a trailing one, so "ListDTO" must
            // appear only as the suffix for the ticket type to come out right.
            string ticketType = ListDTOName.Replace("ListDTO", "");

            // The stripped name must be a key of StatusMapping. Its status list fills the New
            // Status select and matches the ticket type set on the item below.
            FilteredTicketStatuses = TicketTypeStatuses.StatusMapping[ticketType];
            TheItem.TicketType = ticketType;
            return;
        }
    }
}
