/*
 * Shows a ticket's source as a small outlined MudChip: the enum value picks an icon and colour,
 * and the label is its [Description] text via Describe(). Nothing renders when the parameter is
 * null.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Tickets.Shared.Enums;

namespace Tickets.Web.Shared;

public class TicketSourceChip : ComponentBase
{
    [Parameter] public TicketSources? TicketSource { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null check rather than > 0, because Phone is 0 and must still show a chip.
        if (TicketSource is not null)
        {
            string icon = string.Empty;
            Color color = Color.Default;

            // Phone sets only the icon and keeps Color.Default; a number outside the enum matches
            // no case, leaving an empty icon and the default colour.
            switch (TicketSource)
            {
                case TicketSources.Phone:
                    icon = Icons.Material.Filled.Phone;
                    break;
                case TicketSources.Website:
                    icon = Icons.Material.Filled.Language;
                    color = Color.Info;
                    break;
                case TicketSources.MobileApp:
                    icon = Icons.Material.Filled.PhoneAndroid;
                    color = Color.Primary;
                    break;
                case TicketSources.WhatsApp:
                    icon = Icons.Custom.Brands.WhatsApp;
                    color = Color.Success;
                    break;
                case TicketSources.WalkIn:
                    icon = Icons.Material.Filled.DirectionsWalk;
                    color = Color.Secondary;
                    break;
            }

            __builder.OpenComponent<MudChip<string>>(0);
            __builder.AddComponentParameter(1, "Variant", (Variant?)Variant.Outlined);
            __builder.AddComponentParameter(2, "Size", (Size?)Size.Small);
            __builder.AddComponentParameter(3, "Icon", icon);
            __builder.AddComponentParameter(4, "Color", (Color?)color);
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                // Describe() falls back to the member name, so an undefined value such as 9 shows
                // "9".
                contentBuilder.AddContent(6, TicketSource.Describe());
            }));
            __builder.CloseComponent();
        }
    }
}
