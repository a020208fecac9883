/*
 * Shows a ticket status as a small chip with an icon and colour chosen per status, and renders
 * nothing for a null status or one whose value is not above zero.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using System.Text.Json;
using Tickets.Shared.DTOs.Shared;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums;
using static MudBlazor.Colors;

namespace Tickets.Web.Shared;

public class VOCStatusChip : ComponentBase
{
	[Parameter] public TicketStatuses? VOCStatus {get;set;}

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The lifted comparison is false for null, so only non-null statuses with an underlying
        // value above zero reach the chip.
        if (VOCStatus > 0)
        {
            string icon = string.Empty;
            Color color = Color.Default;

            if (VOCStatus is not null)
            {
                // Financed gets a clock icon in the info colour and Serviced a check icon in the
                // success colour. Any other status falls through with no icon and the default
                // colour, but still shows its Describe() text.
                switch (VOCStatus)
                {
                    case TicketStatuses.Financed:
                        icon = Icons.Material.Filled.MoreTime;
                        color = Color.Info;
                        break;
                    case TicketStatuses.Serviced:
                        icon = Icons.Material.Filled.Done;
                        color = Color.Success;
                        break;
                    default:
                        break;
                }

                __builder.OpenComponent<global::MudBlazor.MudChip<string>>(0);
                __builder.AddComponentParameter(1, "Size", (object?)new global::System.Nullable<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                __builder.AddComponentParameter(2, "Icon", (object?)icon);
                __builder.AddComponentParameter(3, "Color", (object?)new global::System.Nullable<global::MudBlazor.Color>(color));
                __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(5, VOCStatus.Describe());
                }
                ));
                __builder.CloseComponent();
            }
        }
    }
}
