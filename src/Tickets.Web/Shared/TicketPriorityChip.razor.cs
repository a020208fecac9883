/*
 * Renders a flag-icon text chip for a ticket priority, colored from Low (Default) through Severe
 * (Error) and labelled with Priority.Describe().
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Tickets.Shared.Enums;

namespace Tickets.Web.Shared;

public class TicketPriorityChip : ComponentBase
{
    [Parameter] public TicketPriority Priority { get; set; }

    /// <summary>
    /// This is set during each render rather than computed. A priority outside the four cases
    /// therefore keeps the color from the previous render, which is Default on the first render.
    /// </summary>
    private Color ChipColor { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        switch (Priority)
        {
            case TicketPriority.Low:
                ChipColor = Color.Default;
                break;
            case TicketPriority.Medium:
                ChipColor = Color.Info;
                break;
            case TicketPriority.High:
                ChipColor = Color.Warning;
                break;
            case TicketPriority.Severe:
                ChipColor = Color.Error;
                break;
        }

        // Unlike the platform chip, this chip is rendered whatever the priority value.
        __builder.OpenComponent<MudChip<string>>(0);
        __builder.AddComponentParameter(1, "Icon", Icons.Material.Filled.Flag);
        __builder.AddComponentParameter(2, "Variant", (Variant?)Variant.Text);
        __builder.AddComponentParameter(3, "Color", (Color?)ChipColor);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.AddContent(5, Priority.Describe());
        }));
        __builder.CloseComponent();
    }
}
