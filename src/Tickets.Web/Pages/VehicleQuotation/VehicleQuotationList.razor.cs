/*
 * Shows vehicle quotations as a grid page by building the render tree in C# rather than Razor
 * markup. BuildRenderTree opens a single ShiftList component bound to the VehicleQuotation entity
 * set and passes list settings, a toolbar fragment and a ChildContent fragment that declares every
 * column. Plain columns bind a DTO property through an expression, some with a cell template that
 * draws a chip or text. Foreign columns resolve ID strings against identity entity sets served
 * from the configured identity base URL. A reference capture stores the created ShiftList in the
 * ShiftList property, which the toolbar button then receives.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using System.Linq.Expressions;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.VehicleQuotation;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.VehicleQuotation;

[Route("/VehicleQuotationList")]
[Authorize]
public class VehicleQuotationList : ComponentBase
{
    /// <summary>
    /// Set only by the reference capture at the end of BuildRenderTree, so it stays default until
    /// the list component has been created. It is public, unlike the injected configuration.
    /// </summary>
    public ShiftList<VehicleQuotationListDTO> ShiftList { get; set; } = default!;
    /// <summary>
    /// Read for the identity base URL each time a foreign column is built, so every render looks up
    /// the value again.
    /// </summary>
    [Inject] private IConfiguration Configuration { get; set; } = default!;

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders,
    /// and they only have to rise within one builder. Each nested fragment builder starts again at
    /// 0. Gaps, such as 0 followed by 2 in the first column, are allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Everything from here to CloseComponent is attributes of this one ShiftList, followed by
        // its reference capture.
        builder.OpenComponent<ShiftList<VehicleQuotationListDTO>>(0);
        builder.AddComponentParameter(1, "EntitySet", "VehicleQuotation");
        builder.AddComponentParameter(2, "Title", "Vehicle Quotations");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.VehicleQuotations);
        // Selection is turned on for the rows, and the row action column is hidden.
        builder.AddComponentParameter(4, "EnableSelection", true);
        builder.AddComponentParameter(5, "DisableActionColumn", true);
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Height", "70vh");
        // Passes the type of the form component itself, not an instance, so the list can create
        // the form when it needs one.
        builder.AddComponentParameter(8, "ComponentType", typeof(VehicleQuotationForm));
        builder.AddComponentParameter(9, "EnableExport", true);
        // The lambda runs when the list renders the toolbar, not when this method runs. It
        // therefore reads the ShiftList property at that moment and sees whatever the reference
        // capture has stored by then.
        builder.AddComponentParameter(10, "ToolbarStartTemplate", (RenderFragment)(toolbarBuilder =>
        {
            toolbarBuilder.OpenComponent<UpdateStatusButton<VehicleQuotationListDTO>>(0);
            toolbarBuilder.AddComponentParameter(1, "ShiftList", ShiftList);
            toolbarBuilder.CloseComponent();
        }));
        // The columns go in as ChildContent, so the list renders them as its own child content.
        // They are added with AddAttribute, while the other settings use AddComponentParameter.
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, TicketPriority>>(0);
            // The typed expression lets the grid read, sort and filter on TicketPriority. The cell
            // template below only changes how the value is drawn.
            columnsBuilder.AddComponentParameter(2, "Property", (Expression<Func<VehicleQuotationListDTO, TicketPriority>>)(x => x.TicketPriority));
            columnsBuilder.AddComponentParameter(3, "Title", "Priority");
            columnsBuilder.AddComponentParameter(4, "CellTemplate", (RenderFragment<CellContext<VehicleQuotationListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<TicketPriorityChip>(0);
                // Reads context.Item directly. The Source and Status templates use context.Item?.
                // instead, so they pass a nullable value when the row is null.
                cellBuilder.AddComponentParameter(1, "Priority", context.Item.TicketPriority);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, long?>>(5);
            columnsBuilder.AddComponentParameter(7, "Property", (Expression<Func<VehicleQuotationListDTO, long?>>)(x => x.LeadSequence));
            columnsBuilder.AddComponentParameter(8, "Title", "Lead Sequence");
            // The multi-word header is kept on one line by the nowrap class. The same class is
            // used on the other long titles.
            columnsBuilder.AddComponentParameter(9, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, string>>(10);
            columnsBuilder.AddComponentParameter(12, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.Name));
            columnsBuilder.AddComponentParameter(13, "Title", "Name");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, string>>(14);
            columnsBuilder.AddComponentParameter(16, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.Phone));
            columnsBuilder.AddComponentParameter(17, "Title", "Phone");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, string>>(18);
            columnsBuilder.AddComponentParameter(20, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.Vehicle));
            columnsBuilder.AddComponentParameter(21, "Title", "Vehicle");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, string>>(22);
            columnsBuilder.AddComponentParameter(24, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.TradeInVehicle));
            columnsBuilder.AddComponentParameter(25, "Title", "Trade-In Vehicle");
            columnsBuilder.AddComponentParameter(26, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, string>>(27);
            columnsBuilder.AddComponentParameter(29, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.CampaignName));
            columnsBuilder.AddComponentParameter(30, "Title", "Campaign Name");
            columnsBuilder.AddComponentParameter(31, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, VehicleQuotationTypes>>(32);
            // The column binds the raw enum value for sorting and filtering. The cell shows the
            // text from Describe() rather than the enum name.
            columnsBuilder.AddComponentParameter(34, "Property", (Expression<Func<VehicleQuotationListDTO, VehicleQuotationTypes>>)(x => x.VehicleQuotationType));
            columnsBuilder.AddComponentParameter(35, "Title", "Type");
            columnsBuilder.AddComponentParameter(36, "CellTemplate", (RenderFragment<CellContext<VehicleQuotationListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.AddContent(0, context.Item.VehicleQuotationType.Describe());
            }));
            columnsBuilder.CloseComponent();

            // The foreign column type arguments are the row type, the key type (string) and the
            // DTO type of the related list. The row holds only CompanyID, and the display comes
            // from the IdentityCompany set.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, CompanyListDTO>>(37);
            columnsBuilder.AddComponentParameter(38, "Title", "Company");
            columnsBuilder.AddComponentParameter(39, "EntitySet", "IdentityCompany");
            // The colon is the IConfiguration section separator, so this reads BaseUrl inside the
            // ShiftIdentity section. A missing key gives null.
            columnsBuilder.AddComponentParameter(40, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(41, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.CompanyID));
            columnsBuilder.CloseComponent();

            // Follows the same pattern as Company, with CompanyBranchID looked up in
            // IdentityCompanyBranch.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, CompanyBranchListDTO>>(42);
            columnsBuilder.AddComponentParameter(43, "Title", "Branch");
            columnsBuilder.AddComponentParameter(44, "EntitySet", "IdentityCompanyBranch");
            columnsBuilder.AddComponentParameter(45, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(46, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.CompanyBranchID));
            columnsBuilder.CloseComponent();

            // Follows the same pattern, with TeamID looked up in IdentityTeam.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, TeamListDTO>>(47);
            columnsBuilder.AddComponentParameter(48, "Title", "Team");
            columnsBuilder.AddComponentParameter(49, "EntitySet", "IdentityTeam");
            columnsBuilder.AddComponentParameter(50, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(51, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.TeamID));
            columnsBuilder.CloseComponent();

            // Follows the same pattern, with CityID looked up in IdentityCity.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, CityListDTO>>(52);
            columnsBuilder.AddComponentParameter(53, "Title", "City");
            columnsBuilder.AddComponentParameter(54, "EntitySet", "IdentityCity");
            columnsBuilder.AddComponentParameter(55, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(56, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.CityID));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, TicketSources>>(57);
            columnsBuilder.AddComponentParameter(59, "Property", (Expression<Func<VehicleQuotationListDTO, TicketSources>>)(x => x.TicketSource));
            columnsBuilder.AddComponentParameter(60, "Title", "Source");
            columnsBuilder.AddComponentParameter(61, "CellTemplate", (RenderFragment<CellContext<VehicleQuotationListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<TicketSourceChip>(0);
                // The null-conditional operator makes this a nullable TicketSources. When Item is
                // null, the chip receives null rather than throwing.
                cellBuilder.AddComponentParameter(1, "TicketSource", context.Item?.TicketSource);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, TicketStatuses>>(62);
            columnsBuilder.AddComponentParameter(64, "Property", (Expression<Func<VehicleQuotationListDTO, TicketStatuses>>)(x => x.TicketStatus));
            columnsBuilder.AddComponentParameter(65, "Title", "Status");
            columnsBuilder.AddComponentParameter(66, "CellTemplate", (RenderFragment<CellContext<VehicleQuotationListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<TicketStatusChip>(0);
                // As in the Source column, a null row passes a null status to the chip.
                cellBuilder.AddComponentParameter(1, "TicketStatus", context.Item?.TicketStatus);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, DateTime>>(67);
            // "F" is the standard .NET full date and time pattern, a long date with a long time.
            // The output depends on the current culture.
            columnsBuilder.AddComponentParameter(69, "Format", "F");
            // Binds the .DateTime property of CreateDate, not CreateDate itself, which makes the
            // column a DateTime column.
            columnsBuilder.AddComponentParameter(70, "Property", (Expression<Func<VehicleQuotationListDTO, DateTime>>)(x => x.CreateDate.DateTime));
            columnsBuilder.AddComponentParameter(71, "Title", "Create Date");
            columnsBuilder.AddComponentParameter(72, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<MudBlazor.PropertyColumn<VehicleQuotationListDTO, DateTime>>(73);
            columnsBuilder.AddComponentParameter(75, "Format", "F");
            // Uses the same .DateTime projection and "F" format as Create Date.
            columnsBuilder.AddComponentParameter(76, "Property", (Expression<Func<VehicleQuotationListDTO, DateTime>>)(x => x.LastSaveDate.DateTime));
            columnsBuilder.AddComponentParameter(77, "Title", "Last Save Date");
            columnsBuilder.AddComponentParameter(78, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();

            // Uses the same foreign lookup against IdentityPublicUser as the identity columns
            // above, but with filtering turned off for the column.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, PublicUserListDTO>>(79);
            columnsBuilder.AddComponentParameter(80, "Title", "Created By");
            columnsBuilder.AddComponentParameter(81, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(82, "Filterable", false);
            columnsBuilder.AddComponentParameter(83, "EntitySet", "IdentityPublicUser");
            columnsBuilder.AddComponentParameter(84, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(85, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.CreatedByUserID));
            columnsBuilder.CloseComponent();

            // Mirrors Created By for LastSavedByUserID, also with filtering turned off.
            columnsBuilder.OpenComponent<ForeignColumn<VehicleQuotationListDTO, string, PublicUserListDTO>>(86);
            columnsBuilder.AddComponentParameter(87, "Title", "Last Saved By");
            columnsBuilder.AddComponentParameter(88, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(89, "Filterable", false);
            columnsBuilder.AddComponentParameter(90, "EntitySet", "IdentityPublicUser");
            columnsBuilder.AddComponentParameter(91, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(92, "Property", (Expression<Func<VehicleQuotationListDTO, string>>)(x => x.LastSavedByUserID));
            columnsBuilder.CloseComponent();
        }));
        // Added after all attributes because Blazor allows attributes only right after
        // OpenComponent. Moving this above any of them would throw when the tree is built.
        builder.AddComponentReferenceCapture(12, value =>
        {
            // The cast is needed because the capture callback receives the component as object.
            ShiftList = (ShiftList<VehicleQuotationListDTO>)value;
        });
        // Closes the ShiftList opened at sequence 0. Every OpenComponent in this method and in its
        // fragments needs a matching CloseComponent.
        builder.CloseComponent();
    }
}
