/*
 * Lets a user give a single date and time to a batch of tickets of one type. The caller passes the
 * chosen keys as JSON and the list DTO's type name. The form turns them into an AssignDateDTO and
 * posts it through ShiftEntityForm to that type's AssignDate endpoint. The render tree is written
 * by hand, binding the base class's Mode, TheItem and Key both ways through change callbacks.
 */
using System.Linq.Expressions;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using Tickets.Shared.DTOs.Shared;

namespace Tickets.Web.Shared;

public class AssignDateForm : ShiftForm<AssignDateForm, AssignDateDTO>
{
    /// <summary>
    /// A JSON array of ticket IDs, read only in OnInitialized, so later changes to it are not
    /// picked up.
    /// </summary>
    [Parameter] public string KeysAsJson { get; set; } = default!;
    /// <summary>
    /// The list DTO's type name, e.g. "CSIListDTO".
    /// </summary>
    [Parameter] public string? TicketType { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftEntityForm<AssignDateDTO>>(0);
        // Strips the suffix: "CSIListDTO" gives "CSI/AssignDate". A null TicketType leaves just
        // "/AssignDate".
        builder.AddComponentParameter(1, "Action", $"{TicketType?.Replace("ListDTO", "")}/AssignDate");
        builder.AddComponentParameter(2, "SubmitText", "Assign");
        builder.AddComponentParameter(3, "OnSaveAction", FormOnSaveAction.CreateOrUpdateAndClose);
        builder.AddComponentParameter(4, "Title", "Assign Date");
        builder.AddComponentParameter(5, "Mode", Mode);
        builder.AddComponentParameter(6, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
        builder.AddComponentParameter(7, "Value", TheItem);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<AssignDateDTO>(this, value => TheItem = value));
        builder.AddComponentParameter(9, "Key", Key);
        builder.AddComponentParameter(10, "KeyChanged", EventCallback.Factory.Create<object?>(this, value => Key = value));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<MudChip<string>>(12);
            form.AddAttribute(13, "ChildContent", (RenderFragment)(chip =>
            {
                // Ids of ["a","b"] show "2 Tickets Selected" and one ID shows "1 Ticket Selected".
                // Null Ids show no number and the plural, since null == 1 is false.
                chip.AddContent(14, TheItem.Ids?.Count);
                chip.AddContent(15, " Ticket");
                chip.AddContent(16, TheItem.Ids?.Count == 1 ? "" : "s");
                chip.AddContent(17, " Selected");
            }));
            form.CloseComponent();

            form.OpenComponent<MudGrid>(18);
            form.AddAttribute(19, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<ShiftDateTimePicker>(20);
                grid.AddComponentParameter(21, "DateLabel", "Date");
                grid.AddComponentParameter(22, "TimeLabel", "Time");
                // On xs each half takes all 12 grid columns and they stack; from sm up each takes
                // 6 and they sit side by side.
                grid.AddComponentParameter(23, "DateLg", 6);
                grid.AddComponentParameter(24, "DateMd", 6);
                grid.AddComponentParameter(25, "DateSm", 6);
                grid.AddComponentParameter(26, "DateXs", 12);
                grid.AddComponentParameter(27, "TimeLg", 6);
                grid.AddComponentParameter(28, "TimeMd", 6);
                grid.AddComponentParameter(29, "TimeSm", 6);
                grid.AddComponentParameter(30, "TimeXs", 12);
                // Ties validation messages to Date, which AssignDateDTO marks Required.
                grid.AddComponentParameter(31, "For", (Expression<Func<DateTimeOffset?>>)(() => TheItem.Date));
                grid.AddComponentParameter(32, "DateTimeOffset", TheItem.Date);
                // Writes the pick straight into TheItem, so the posted DTO carries it.
                grid.AddComponentParameter(33, "DateTimeOffsetChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => TheItem.Date = value));
                grid.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(34, value => FormContainer = (ShiftEntityForm<AssignDateDTO>)value);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Runs once, before the first OnParametersSet and render, so the chip has a count at once.
        // JSON "null" leaves Ids null.
        TheItem.Ids = JsonSerializer.Deserialize<List<string>>(KeysAsJson);
    }

    protected override void OnParametersSet()
    {
        // Runs on every parameter update and repeats the Action's suffix stripping, so the posted
        // TicketType matches the endpoint. A null TicketType keeps the earlier value.
        if (TicketType != null)
            TheItem.TicketType = TicketType.Replace("ListDTO", "");
    }
}
