/*
 * Renders a small outlined button that opens the status-update dialog for the rows selected in a
 * ShiftList of T. The button is enabled only when at least one row is selected and, for VOC lists,
 * none of those rows is already Serviced. On click, the selected IDs are serialized to JSON and
 * passed, together with the list DTO type name, as dialog parameters that UpdateStatusForm reads.
 * Once the dialog call returns, the selection is cleared and the grid is told to redraw.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using System.Linq;
using System.Text.Json;
using Tickets.Shared.DTOs.Shared;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums;
using static MudBlazor.Colors;

namespace Tickets.Web.Shared;

public class UpdateStatusButton<T> : ComponentBase where T : ShiftEntityListDTO, new()
{
    [Parameter] public ShiftList<T>? ShiftList { get; set; }
    private async Task UpdateStatus()
    {
        // If ShiftList or its selection is null, the result is the JSON literal null, which the
        // form deserializes to a null ID list.
        var keys= JsonSerializer.Serialize(ShiftList?.SelectedItems?.Select(x=> x.ID));

        // The form strips "ListDTO" from the type name, for example VOCListDTO, to get its
        // endpoint and its status list, so T's name must follow that pattern.
        Dictionary<string, string> queryParameters = new()
        {
            {"ListDTOName", typeof(T).Name},
            {"KeysAsJson", keys }
        };

        await ShiftList!.OpenDialog(typeof(UpdateStatusForm), null, ShiftSoftware.ShiftBlazor.Enums.ModalOpenMode.Dialog, queryParameters);

        ShiftList.SelectedItems?.Clear();
        ShiftList.GridStateHasChanged();
    }

    private bool IsButtonDisabled()
    {
        // A null list or selection makes the lifted comparison false, so the method returns true
        // and the button is disabled. For example, three selected VOC rows with one of them
        // Serviced also disable it.
        if(ShiftList?.SelectedItems?.Count > 0)
        {
            if (typeof(T) == typeof(VOCListDTO))
            {
                foreach (var item in ShiftList.SelectedItems)
                {
                    VOCListDTO? voc = item as VOCListDTO;

                    if (voc != null && voc.TicketStatus == TicketStatuses.Serviced)
                        return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudButton>(0);
        __builder.AddComponentParameter(1, "Color", (object)global::MudBlazor.Color.Error);
        __builder.AddComponentParameter(2, "Variant", (object)global::MudBlazor.Variant.Outlined);
        __builder.AddComponentParameter(3, "Class", (object?)"mr-5");
        __builder.AddComponentParameter(4, "Size", (object)global::MudBlazor.Size.Small);
        __builder.AddComponentParameter(5, "Disabled", (object?)IsButtonDisabled());
        __builder.AddComponentParameter(6, "OnClick", (object?)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(UpdateStatus)));
        __builder.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<global::MudBlazor.MudIcon>(8);
            __builder2.AddComponentParameter(9, "Icon", (object)Icons.Material.Filled.Edit);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\n    Update Status\n");
        }
        ));
        __builder.CloseComponent();
    }
}
