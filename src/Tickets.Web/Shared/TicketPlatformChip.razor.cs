/*
 * Renders a small outlined MudBlazor chip for a ticket's platform. It picks an icon and color for
 * each known platform and labels the chip with the platform's Describe() text. A platform that is
 * not set renders nothing.
 */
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
        // This is a lifted comparison on the nullable enum: null compares false, so a null or zero
        // platform renders no chip at all.
        if (TicketPlatform > 0)
        {
            // A value matched by none of the cases below keeps an empty icon and Default color, so
            // the chip still renders with just its text.
            string icon = String.Empty;
            Color color = Color.Default;

            switch (TicketPlatform)
            {
                // Android only sets an icon, so its color stays Default.
                case Platforms.android:
                    icon = Icons.Material.Outlined.PhoneAndroid;
                    break;
                case Platforms.ios:
                    icon = Icons.Material.Filled.PhoneIphone;
                    color = Color.Info;
                    break;
                case Platforms.facebook:
                    icon = Icons.Custom.Brands.Facebook;
                    color = Color.Info;
                    break;
                case Platforms.instagram:
                    icon = Icons.Custom.Brands.Instagram;
                    color = Color.Warning;
                    break;
            }

            // Sequence numbers are fixed literals so the renderer can diff this chip across
            // renders.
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
