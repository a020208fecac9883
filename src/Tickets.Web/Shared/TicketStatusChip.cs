/*
 * Shows a ticket status as a small MudChip whose icon and colour come from the status and whose
 * text is the status's [Description]. It mirrors TicketSourceChip but passes no Variant.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Tickets.Shared.Enums;

namespace Tickets.Web.Shared;

public class TicketStatusChip : ComponentBase
{
    [Parameter] public TicketStatuses? TicketStatus { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Lifted comparison: null > 0 is false, so both null and an unset 0 render nothing; every
        // defined status starts at 1.
        if (TicketStatus > 0)
        {
            string icon = string.Empty;
            Color color = Color.Default;

            // A value above 8 passes the check but matches no case, giving a chip with no icon,
            // the default colour and its number as text.
            switch (TicketStatus)
            {
                case TicketStatuses.Open:
                    icon = Icons.Material.Filled.FiberNew;
                    color = Color.Info;
                    break;
                case TicketStatuses.InProgress:
                    icon = Icons.Material.Filled.Autorenew;
                    color = Color.Warning;
                    break;
                case TicketStatuses.Confirmed:
                    icon = Icons.Material.Filled.EventAvailable;
                    color = Color.Success;
                    break;
                case TicketStatuses.Rescheduled:
                    icon = Icons.Material.Filled.EditCalendar;
                    color = Color.Secondary;
                    break;
                case TicketStatuses.Financed:
                    icon = Icons.Material.Filled.MoreTime;
                    color = Color.Info;
                    break;
                case TicketStatuses.Serviced:
                    icon = Icons.Material.Filled.Check;
                    color = Color.Success;
                    break;
                case TicketStatuses.Resolved:
                    icon = Icons.Material.Filled.TaskAlt;
                    color = Color.Success;
                    break;
                // Closed sets only the icon and stays Color.Default.
                case TicketStatuses.Closed:
                    icon = Icons.Material.Filled.Lock;
                    break;
            }

            __builder.OpenComponent<MudChip<string>>(0);
            __builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
            __builder.AddComponentParameter(2, "Icon", icon);
            __builder.AddComponentParameter(3, "Color", (Color?)color);
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                // Open, for example, yields "Open" and InProgress yields "In Progress".
                contentBuilder.AddContent(5, TicketStatus.Describe());
            }));
            __builder.CloseComponent();
        }
    }
}
