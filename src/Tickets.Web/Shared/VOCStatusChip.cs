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
        if (VOCStatus > 0)
        {
            string icon = string.Empty;
            Color color = Color.Default;

            if (VOCStatus is not null)
            {
                switch (VOCStatus)
                {
                    case TicketStatuses.Financed:
                        icon = @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><g><polygon points=""10,8 10,14 14.7,16.9 15.5,15.7 11.5,13.3 11.5,8""/><path d=""M17.92,12c0.05,0.33,0.08,0.66,0.08,1c0,3.9-3.1,7-7,7s-7-3.1-7-7c0-3.9,3.1-7,7-7c0.7,0,1.37,0.1,2,0.29V4.23 C12.36,4.08,11.69,4,11,4c-5,0-9,4-9,9s4,9,9,9s9-4,9-9c0-0.34-0.02-0.67-0.06-1H17.92z""/><polygon points=""20,5 20,2 18,2 18,5 15,5 15,7 18,7 18,10 20,10 20,7 23,7 23,5""/></g></g>";
                        color = Color.Info;
                        break;
                    case TicketStatuses.Serviced:
                        icon = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z""/>";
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
