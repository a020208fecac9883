/*
 * Shows appointment confirmations in a selectable, exportable ShiftList grid whose whole render
 * tree is built in code. Two toolbar buttons act on the selected rows: Confirm posts their IDs to
 * the API and reloads the grid, and Reschedule opens an AssignDateForm dialog with the IDs passed
 * as JSON. Columns are added through two helpers that place each parameter at a fixed offset from
 * a base sequence number. After the first render the grid gets a default filter for appointments
 * from today onward, which relies on the ShiftList reference captured while rendering.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.TypeAuth.Core.Actions;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.AppointmentConfirmation;
using Tickets.Shared.Enums;
using SolsaTo.ActionTrees;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.AppointmentConfirmation;

[Route("/AppointmentConfirmationList")]
[Authorize]
public class AppointmentConfirmationList : ComponentBase
{
    private const string ConfirmIcon = Icons.Material.Filled.Check;

    private const string RescheduleIcon = Icons.Material.Filled.EditCalendar;

    /// <summary>
    /// Markup added after the list, giving the form-link class the MudBlazor primary palette colour
    /// and an underline on hover.
    /// </summary>
    private const string Styles = "<style>\n    .form-link {\n        color: var(--mud-palette-primary);\n    }\n\n        .form-link:hover {\n            text-decoration: underline;\n        }\n</style>";

    [Inject]
    private HttpClient httpClient { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    [Inject]
    private MessageService Message { get; set; } = null!;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree and null until the list component exists;
    /// the toolbar, the first-render filter and both button handlers all read it.
    /// </summary>
    public ShiftList<AppointmentConfirmationListDTO> ShiftList { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers must stay the same for each call site across renders so the diff can
        // match frames; the toolbar uses 10 to 26 and the columns 28 to 102.
        builder.OpenComponent<ShiftList<AppointmentConfirmationListDTO>>(0);
        builder.AddComponentParameter(1, "EntitySet", "AppointmentConfirmation");
        builder.AddComponentParameter(2, "Title", "Appointment Confirmations");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.AppointmentConfirmations);
        builder.AddComponentParameter(4, "EnableSelection", true);
        builder.AddComponentParameter(5, "ComponentType", typeof(AppointmentConfirmationForm));
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Height", "70vh");
        builder.AddComponentParameter(8, "EnableExport", true);
        builder.AddAttribute(9, "ToolbarStartTemplate", (RenderFragment)BuildToolbar);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(103, value => ShiftList = (ShiftList<AppointmentConfirmationListDTO>)value);
        builder.CloseComponent();
        builder.AddMarkupContent(105, Styles);
    }

    private void BuildToolbar(RenderTreeBuilder builder)
    {
        // A null SelectedItems makes the lifted comparison false, so both buttons start disabled;
        // the toolbar is rebuilt on each render, so their state follows the selection.
        var hasSelection = ShiftList.SelectedItems?.Count > 0;

        AddToolbarButton(builder, 10, ConfirmIcon, Color.Success, "Confirm", !hasSelection, Confirm);
        builder.AddMarkupContent(18, "\n\n                       &nbsp;\n                       &nbsp;\n\n        ");
        AddToolbarButton(builder, 19, RescheduleIcon, Color.Primary, "Reschedule", !hasSelection, AssignDate);
    }

    /// <summary>
    /// Uses sequence through sequence + 7; Confirm at 10 takes 10 to 17, the spacer takes 18 and
    /// Reschedule at 19 takes 19 to 26.
    /// </summary>
    private void AddToolbarButton(RenderTreeBuilder builder, int sequence, string icon, Color color, string title, bool disabled, Func<Task> onClick)
    {
        builder.OpenComponent<MudIconButton>(sequence);
        builder.AddComponentParameter(sequence + 1, "Icon", icon);
        builder.AddComponentParameter(sequence + 2, "Color", color);
        builder.AddComponentParameter(sequence + 3, "Size", Size.Small);
        builder.AddComponentParameter(sequence + 4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(sequence + 5, "Title", title);
        builder.AddComponentParameter(sequence + 6, "Disabled", disabled);
        // Passing this as receiver makes the page re-render once the async handler finishes.
        builder.AddComponentParameter(sequence + 7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Read on every column render; a missing key gives null, which is passed straight to every
        // foreign column as BaseUrl.
        var identityBaseUrl = Configuration.GetValue<string>("ShiftIdentity:BaseUrl");

        AddPropertyColumn(builder, 28, x => x.WIP, "WIP");
        AddPropertyColumn(builder, 32, x => x.Name, "Name");
        AddPropertyColumn(builder, 36, x => x.CustomerMagicNumber, "Customer Magic", headerClass: "whitespace-nowrap");
        AddPropertyColumn(builder, 41, x => x.Phone, "Phone");
        AddPropertyColumn(builder, 45, x => x.VIN, "VIN");

        AddForeignColumn<CompanyListDTO>(builder, 49, "Company", "IdentityCompany", identityBaseUrl, x => x.CompanyID);
        AddForeignColumn<CompanyBranchListDTO>(builder, 55, "Branch", "IdentityCompanyBranch", identityBaseUrl, x => x.CompanyBranchID);

        // The cell template replaces the default formatted cell, so the F format applies only
        // where the grid uses the column's own formatting.
        AddPropertyColumn(builder, 61, x => x.AppointmentDate.DateTime, "Appointment Date", format: "F", headerClass: "whitespace-nowrap", cellTemplate: context => cellBuilder =>
        {
            // Leaves the cell blank for unset dates; a null context or item makes the lifted
            // comparison false instead of throwing.
            if (context?.Item?.AppointmentDate.DateTime > DateTime.MinValue)
                cellBuilder.AddContent(67, context.Item.AppointmentDate.DateTime);
        });

        AddPropertyColumn(builder, 69, x => x.TicketStatus, "Status", cellTemplate: context => cellBuilder =>
        {
            cellBuilder.OpenComponent<TicketStatusChip>(73);
            cellBuilder.AddComponentParameter(74, "TicketStatus", context.Item?.TicketStatus);
            cellBuilder.CloseComponent();
        });

        AddPropertyColumn(builder, 76, x => x.CreateDate.DateTime, "Create Date", format: "F", headerClass: "whitespace-nowrap");
        AddPropertyColumn(builder, 82, x => x.LastSaveDate.DateTime, "Last Save Date", format: "F", headerClass: "whitespace-nowrap");

        // The user columns are made non-filterable, unlike the company and branch columns.
        AddForeignColumn<PublicUserListDTO>(builder, 88, "Creatd By", "IdentityPublicUser", identityBaseUrl, x => x.CreatedByUserID, headerClass: "whitespace-nowrap", filterable: false);
        AddForeignColumn<PublicUserListDTO>(builder, 96, "Last Saved By", "IdentityPublicUser", identityBaseUrl, x => x.LastSavedByUserID, headerClass: "whitespace-nowrap", filterable: false);
    }

    /// <summary>
    /// Optional parameters are added only when non-null, but each keeps its fixed offset so its
    /// sequence number never shifts; Appointment Date at 61 uses 62 for Format, 63 Property, 64
    /// Title, 65 HeaderClass and 66 CellTemplate.
    /// </summary>
    private static void AddPropertyColumn<TProperty>(RenderTreeBuilder builder, int sequence, Expression<Func<AppointmentConfirmationListDTO, TProperty>> property, string title, string? format = null, string? headerClass = null, RenderFragment<CellContext<AppointmentConfirmationListDTO>>? cellTemplate = null)
    {
        builder.OpenComponent<PropertyColumn<AppointmentConfirmationListDTO, TProperty>>(sequence);

        if (format != null)
            builder.AddComponentParameter(sequence + 1, "Format", format);

        builder.AddComponentParameter(sequence + 2, "Property", property);
        builder.AddComponentParameter(sequence + 3, "Title", title);

        if (headerClass != null)
            builder.AddComponentParameter(sequence + 4, "HeaderClass", headerClass);

        if (cellTemplate != null)
            builder.AddComponentParameter(sequence + 5, "CellTemplate", cellTemplate);

        builder.CloseComponent();
    }

    /// <summary>
    /// Offsets are fixed as in AddPropertyColumn; Created By at 88 puts Title at 89, HeaderClass
    /// 90, Filterable 91, EntitySet 92, BaseUrl 93 and Property 94.
    /// </summary>
    private static void AddForeignColumn<TEntity>(RenderTreeBuilder builder, int sequence, string title, string entitySet, string? baseUrl, Expression<Func<AppointmentConfirmationListDTO, string>> property, string? headerClass = null, bool? filterable = null)
    {
        builder.OpenComponent<ForeignColumn<AppointmentConfirmationListDTO, string, TEntity>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", title);

        if (headerClass != null)
            builder.AddComponentParameter(sequence + 2, "HeaderClass", headerClass);

        if (filterable != null)
            builder.AddComponentParameter(sequence + 3, "Filterable", filterable);

        builder.AddComponentParameter(sequence + 4, "EntitySet", entitySet);
        builder.AddComponentParameter(sequence + 5, "BaseUrl", baseUrl);
        builder.AddComponentParameter(sequence + 6, "Property", property);
        builder.CloseComponent();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The filter is added once, since ShiftList and its rendered columns only exist after the
        // first render.
        if (firstRender)
        {
            // The column is found by the property name that the Appointment Date expression
            // produces, so renaming either breaks the match and First throws. DateTime.Now.Date is
            // local midnight, so at 15:30 the filter still keeps appointments from earlier that
            // day.
            await ShiftList.DataGrid.AddFilterAsync(new FilterDefinition<AppointmentConfirmationListDTO>()
            {
                Column = ShiftList.DataGrid.RenderedColumns.First(x => x.PropertyName == $"{nameof(AppointmentConfirmationListDTO.AppointmentDate)}.DateTime"),
                Operator = FilterOperator.DateTime.OnOrAfter,
                Value = DateTime.Now.Date
            });

            // Toggles the filter menu once, right after the default filter is in place.
            ShiftList.DataGrid.ToggleFiltersMenu();
        }
    }

    private async Task Confirm()
    {
        // Lazy and unevaluated until serialized during the post; null when nothing is selected,
        // though the disabled button normally prevents that.
        var keys = ShiftList.SelectedItems?.Select(x => x.ID);

        var response = await httpClient.PostAsJsonAsync("/api/AppointmentConfirmation/ConfirmAppointment", keys);

        // A failed request only shows an error message; nothing is rolled back.
        if (!response.IsSuccessStatusCode)
            Message.Error("The selected appointments were not confirmed.");

        // Reloads even after a failure so the grid reflects whatever the server stored.
        await ShiftList.DataGrid.ReloadServerData();
    }

    private async Task AssignDate()
    {
        var keys = ShiftList.SelectedItems?.Select(x => x.ID);

        // Materialises the selected IDs as a JSON array for the query string; a null selection
        // serializes as null.
        var json = JsonSerializer.Serialize(keys);

        // TicketType carries the DTO's type name so the dialog can tell which kind of item the
        // keys refer to.
        Dictionary<string, string> queryParameters = new()
        {
            { "KeysAsJson", json },
            { "TicketType", nameof(AppointmentConfirmationListDTO) }
        };

        // Replace mode opens the dialog through the list in place of any current modal, passing
        // the selected IDs in the query parameters.
        await ShiftList.OpenDialog(typeof(AssignDateForm), mode: ShiftSoftware.ShiftBlazor.Enums.ModalOpenMode.Replace, queryParameters: queryParameters);
    }
}
