using System;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Tickets.Shared.Enums;

namespace Tickets.Web.Shared;

public class TicketPlatformChip : ComponentBase
{
    [Parameter]
    public Platforms? TicketPlatform { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TicketPlatform > 0)
        {
            string icon = String.Empty;
            Color color = Color.Default;

            switch (TicketPlatform)
            {
                case Platforms.android:
                    icon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16 1H8C6.34 1 5 2.34 5 4v16c0 1.66 1.34 3 3 3h8c1.66 0 3-1.34 3-3V4c0-1.66-1.34-3-3-3zm1 17H7V4h10v14zm-3 3h-4v-1h4v1z\"/>";
                    break;
                case Platforms.ios:
                    icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 1h-8C6.12 1 5 2.12 5 3.5v17C5 21.88 6.12 23 7.5 23h8c1.38 0 2.5-1.12 2.5-2.5v-17C18 2.12 16.88 1 15.5 1zm-4 21c-.83 0-1.5-.67-1.5-1.5s.67-1.5 1.5-1.5 1.5.67 1.5 1.5-.67 1.5-1.5 1.5zm4.5-4H7V4h9v14z\"/>";
                    color = Color.Info;
                    break;
                case Platforms.facebook:
                    icon = "<path d=\"M5 3h14a2 2 0 0 1 2 2v14a2 2 0 0 1-2 2H5a2 2 0 0 1-2-2V5a2 2 0 0 1 2-2m13 2h-2.5A3.5 3.5 0 0 0 12 8.5V11h-2v3h2v7h3v-7h3v-3h-3V9a1 1 0 0 1 1-1h2V5z\"/>";
                    color = Color.Info;
                    break;
                case Platforms.instagram:
                    icon = "<path d=\"M7.8 2h8.4C19.4 2 22 4.6 22 7.8v8.4a5.8 5.8 0 0 1-5.8 5.8H7.8C4.6 22 2 19.4 2 16.2V7.8A5.8 5.8 0 0 1 7.8 2m-.2 2A3.6 3.6 0 0 0 4 7.6v8.8C4 18.39 5.61 20 7.6 20h8.8a3.6 3.6 0 0 0 3.6-3.6V7.6C20 5.61 18.39 4 16.4 4H7.6m9.65 1.5a1.25 1.25 0 0 1 1.25 1.25A1.25 1.25 0 0 1 17.25 8 1.25 1.25 0 0 1 16 6.75a1.25 1.25 0 0 1 1.25-1.25M12 7a5 5 0 0 1 5 5 5 5 0 0 1-5 5 5 5 0 0 1-5-5 5 5 0 0 1 5-5m0 2a3 3 0 0 0-3 3 3 3 0 0 0 3 3 3 3 0 0 0 3-3 3 3 0 0 0-3-3z\"/>";
                    color = Color.Warning;
                    break;
            }

            __builder.OpenComponent<MudChip<string>>(0);
            __builder.AddComponentParameter(1, "Variant", (Variant?)Variant.Outlined);
            __builder.AddComponentParameter(2, "Size", (Size?)Size.Small);
            __builder.AddComponentParameter(3, "Icon", icon);
            __builder.AddComponentParameter(4, "Color", (Color?)color);
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(6, TicketPlatform.Describe());
            }));
            __builder.CloseComponent();
        }
    }
}
