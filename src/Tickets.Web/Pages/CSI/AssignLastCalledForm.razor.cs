/*
 * Renders an edit form for setting a last-called date and a comment on an UpdateLastCalledDTO and
 * submitting it to the "CSI/UpdateLastCalled" action. It wraps ShiftEntityForm and binds Mode,
 * TheItem and Key both ways, so the inherited ShiftForm properties follow whatever the inner form
 * changes. A date-time picker inside a MudGrid and a six-line text field below it edit TheItem
 * directly. On every parameter pass, a non-null Selected is copied onto TheItem.Selected before
 * the base runs, so the submitted DTO carries the selection state handed in by the caller.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Tickets.Shared.DTOs.CSI;
using MudBlazor;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftEntity.Model.Dtos;
namespace Tickets.Web.Pages.CSI;

[Authorize]
public class AssignLastCalledForm : ShiftSoftware.ShiftBlazor.Components.ShiftForm<AssignLastCalledForm, UpdateLastCalledDTO>
{
    /// <summary>
    /// Selection state supplied by the caller. A null value leaves whatever TheItem.Selected
    /// already holds untouched.
    /// </summary>
    [Parameter]
    public SelectStateDTO<CSIListDTO> Selected { get; set; }

    [Inject]
    private IConfiguration? Configuration { get; set; }

    /// <summary>
    /// The tree is built by hand with constant sequence numbers, which the renderer uses to match
    /// frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftSoftware.ShiftBlazor.Components.ShiftEntityForm<UpdateLastCalledDTO>>(0);
        builder.AddComponentParameter(1, "Action", "CSI/UpdateLastCalled");
        builder.AddComponentParameter(2, "Title", "Update Last Called Date");
        builder.AddComponentParameter(3, "OnSaveAction", FormOnSaveAction.CloseFormOnSave);
        builder.AddComponentParameter(4, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.CSI);
        builder.AddComponentParameter(5, "Mode", Mode);
        // Each Changed callback writes the child's new value back into the inherited property;
        // without them, edits made inside ShiftEntityForm would be overwritten by the stale value
        // on the next render.
        builder.AddComponentParameter(6, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
        builder.AddComponentParameter(7, "Value", TheItem);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<UpdateLastCalledDTO>(this, value => TheItem = value));
        builder.AddComponentParameter(9, "Key", Key);
        builder.AddComponentParameter(10, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));

        builder.AddAttribute(11, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<MudGrid>(12);
            form.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<ShiftSoftware.ShiftBlazor.Components.ShiftDateTimePicker>(14);
                grid.AddComponentParameter(15, "DateLabel", "Date");
                grid.AddComponentParameter(16, "TimeLabel", "Time");
                // On large, medium and small screens the date and time fields each take 6 of 12
                // grid columns and sit side by side; at extra-small each takes all 12 and they
                // stack.
                grid.AddComponentParameter(17, "DateLg", 6);
                grid.AddComponentParameter(18, "DateMd", 6);
                grid.AddComponentParameter(19, "DateSm", 6);
                grid.AddComponentParameter(20, "DateXs", 12);
                grid.AddComponentParameter(21, "TimeLg", 6);
                grid.AddComponentParameter(22, "TimeMd", 6);
                grid.AddComponentParameter(23, "TimeSm", 6);
                grid.AddComponentParameter(24, "TimeXs", 12);
                // The For expression points the picker at LatCalledDate so its validation messages
                // attach to that property.
                grid.AddComponentParameter(25, "For", (Expression<Func<DateTimeOffset?>>)(() => TheItem.LatCalledDate));
                grid.AddComponentParameter(26, "DateTimeOffset", TheItem.LatCalledDate);
                // A picked value goes straight onto TheItem; a cleared picker writes null.
                grid.AddComponentParameter(27, "DateTimeOffsetChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => TheItem.LatCalledDate = value));
                grid.CloseComponent();
            }));
            form.CloseComponent();

            // The comment field sits outside the MudGrid, so it renders below the date and time
            // row at full width.
            form.OpenComponent<MudExtensions.MudTextFieldExtended<string>>(29);
            form.AddComponentParameter(30, "Label", "Message");
            form.AddComponentParameter(31, "Lines", 6);
            form.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => TheItem.Comment));
            form.AddComponentParameter(33, "Value", TheItem.Comment);
            form.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => TheItem.Comment = value));
            form.CloseComponent();
        }));

        builder.CloseComponent();
    }

    /// <summary>
    /// TheItem must already exist here, because its Selected property is set before
    /// base.OnParametersSet runs.
    /// </summary>
    protected override void OnParametersSet()
    {
        if(Selected != null)
        {
            TheItem.Selected = Selected;
        }
        
        base.OnParametersSet();
    }
}
