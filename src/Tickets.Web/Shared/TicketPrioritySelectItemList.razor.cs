/*
 * Renders the four ticket priorities as MudSelectItem options in the order Low, Medium, High,
 * Severe. Each option shows a colored small flag icon beside the priority's Describe() text. All
 * item markup comes from one helper, called once per priority with its own base sequence number.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Tickets.Shared.Enums;

namespace Tickets.Web.Shared;

public class TicketPrioritySelectItemList : ComponentBase
{
    private const string FlagIcon = Icons.Material.Filled.Flag;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Each RenderItem call uses 13 sequence numbers, from base to base+12, and the separator
        // takes the next one, so the bases step by 14: Low 0–12, gap 13, Medium 14–26, gap 27,
        // High 28–40, gap 41, Severe 42–54.
        RenderItem(__builder, 0, TicketPriority.Low, Color.Default);
        __builder.AddMarkupContent(13, "\n\n");
        RenderItem(__builder, 14, TicketPriority.Medium, Color.Info);
        __builder.AddMarkupContent(27, "\n\n");
        RenderItem(__builder, 28, TicketPriority.High, Color.Warning);
        __builder.AddMarkupContent(41, "\n\n");
        RenderItem(__builder, 42, TicketPriority.Severe, Color.Error);
    }

    /// <summary>
    /// Offsets are added to the given base so every frame in one item gets a distinct, stable
    /// number. Adding or removing frames here means shifting the bases and separator numbers in
    /// BuildRenderTree.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int sequence, TicketPriority priority, Color iconColor)
    {
        builder.OpenComponent<MudSelectItem<TicketPriority>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", priority);
        // The nested fragments capture priority and iconColor, so each item's content uses its own
        // values.
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudText>(sequence + 3);
            itemBuilder.AddComponentParameter(sequence + 4, "Typo", Typo.body1);
            itemBuilder.AddComponentParameter(sequence + 5, "class", "d-flex gap-2 align-center");
            itemBuilder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.OpenComponent<MudIcon>(sequence + 7);
                textBuilder.AddComponentParameter(sequence + 8, "Icon", FlagIcon);
                textBuilder.AddComponentParameter(sequence + 9, "Color", iconColor);
                textBuilder.AddComponentParameter(sequence + 10, "Size", Size.Small);
                textBuilder.CloseComponent();
                // A literal space separates the icon from the label, in addition to the gap-2 flex
                // spacing on the text.
                textBuilder.AddContent(sequence + 11, " ");
                textBuilder.AddContent(sequence + 12, priority.Describe());
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
