/*
 * Builds a routed, authorized page that lists SSC records. Instead of Razor markup, it writes the
 * render tree by hand. BuildRenderTree opens one ShiftList grid and sets its options. It then
 * supplies two fragments: a toolbar holding an UpdateStatusButton, and a set of column
 * definitions. The columns cover plain text fields, enum fields drawn as chips, dates, and
 * foreign-key IDs that are resolved against identity entity sets at a configured base URL. A
 * reference capture stores the rendered grid in the ShiftList property, and the toolbar button
 * reads that property.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using System;
using System.Linq.Expressions;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.SSC;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.ActionTrees;
using MudBlazor;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;

namespace Tickets.Web.Pages.SSC;

/// <summary>
/// The page is served at /SSCList, and the Authorize attribute with no policy admits only
/// authenticated users.
/// </summary>
[Route("/SSCList")]
[Authorize]
public class SSCList : ComponentBase
{
    /// <summary>
    /// Used only to read ShiftIdentity:BaseUrl, which each foreign-key column needs to reach the
    /// identity service.
    /// </summary>
    [Inject] IConfiguration Configuration { get; set; } = default!;

    /// <summary>
    /// Filled by the reference capture at the end of BuildRenderTree, so it stays unassigned until
    /// the grid has rendered once.
    /// </summary>
    public ShiftList<SSCListDTO> ShiftList { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants in source order because Blazor's diffing matches
    /// frames by them. Gaps do no harm, but reusing or reordering them across renders would make
    /// the diff pair the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftList<SSCListDTO>>(0);
        builder.AddAttribute(1, "EntitySet", "SSC");
        builder.AddAttribute(2, "Title", "SSC");
        builder.AddAttribute(3, "TypeAuthAction", global::SolsaTo.ActionTrees.Tickets.SSC);
        builder.AddAttribute(4, "EnableSelection", true);
        builder.AddAttribute(5, "DisableActionColumn", true);
        builder.AddAttribute(6, "Height", "70vh");
        builder.AddAttribute(7, "Dense", true);
        builder.AddAttribute(8, "ComponentType", typeof(SSCForm));
        builder.AddAttribute(9, "EnableExport", true);

        // This fragment reads the ShiftList property each time it renders rather than copying it
        // once, so the button receives whatever reference has been captured by then.
        builder.AddAttribute(10, "ToolbarStartTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<UpdateStatusButton<SSCListDTO>>(11);
            toolbar.AddAttribute(12, "ShiftList", ShiftList);
            toolbar.CloseComponent();
        }));

        builder.AddAttribute(13, "ChildContent", (RenderFragment)(columns =>
        {
            // Property supplies the value the grid sorts and filters on. The CellTemplate replaces
            // the default text cell with a chip built from the same value.
            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, TicketPriority>>(14);
            columns.AddAttribute(15, "Property", (Expression<Func<SSCListDTO, TicketPriority>>)(x => x.TicketPriority));
            columns.AddAttribute(16, "Title", "Priority");
            columns.AddAttribute(17, "CellTemplate", (RenderFragment<CellContext<SSCListDTO>>)(context => cell =>
            {
                cell.OpenComponent<TicketPriorityChip>(18);
                cell.AddAttribute(19, "Priority", context.Item.TicketPriority);
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, string>>(21);
            columns.AddAttribute(22, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.VIN));
            columns.AddAttribute(23, "Title", "VIN");
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, string>>(25);
            columns.AddAttribute(26, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.Name));
            columns.AddAttribute(27, "Title", "Name");
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, string>>(29);
            columns.AddAttribute(30, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.Phone));
            columns.AddAttribute(31, "Title", "Phone");
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, string>>(33);
            columns.AddAttribute(34, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.Email));
            columns.AddAttribute(35, "Title", "Email");
            columns.CloseComponent();

            // Each row holds only a city ID. The column is given the IdentityCity entity set and
            // the base URL so it can look up matching CityListDTO records and show those instead
            // of the raw ID. The company, branch, team and user columns below follow the same
            // pattern.
            columns.OpenComponent<ForeignColumn<SSCListDTO, string, CityListDTO>>(37);
            columns.AddAttribute(38, "Title", "City");
            columns.AddAttribute(39, "EntitySet", "IdentityCity");
            // The configuration is read again for every foreign column on every render. Changing
            // the key name means changing it in all six columns.
            columns.AddAttribute(40, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(41, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.CityID));
            columns.CloseComponent();

            columns.OpenComponent<ForeignColumn<SSCListDTO, string, CompanyListDTO>>(43);
            columns.AddAttribute(44, "Title", "Company");
            columns.AddAttribute(45, "EntitySet", "IdentityCompany");
            columns.AddAttribute(46, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(47, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.CompanyID));
            columns.CloseComponent();

            columns.OpenComponent<ForeignColumn<SSCListDTO, string, CompanyBranchListDTO>>(49);
            columns.AddAttribute(50, "Title", "Branch");
            columns.AddAttribute(51, "EntitySet", "IdentityCompanyBranch");
            columns.AddAttribute(52, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(53, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.CompanyBranchID));
            columns.CloseComponent();

            columns.OpenComponent<ForeignColumn<SSCListDTO, string, TeamListDTO>>(55);
            columns.AddAttribute(56, "Title", "Team");
            columns.AddAttribute(57, "EntitySet", "IdentityTeam");
            columns.AddAttribute(58, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(59, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.TeamID));
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, TicketSources>>(61);
            columns.AddAttribute(62, "Property", (Expression<Func<SSCListDTO, TicketSources>>)(x => x.TicketSource));
            columns.AddAttribute(63, "Title", "Source");
            columns.AddAttribute(64, "CellTemplate", (RenderFragment<CellContext<SSCListDTO>>)(context => cell =>
            {
                cell.OpenComponent<TicketSourceChip>(65);
                // The null-conditional makes the argument nullable, so when there is no item the
                // chip receives null instead of the call throwing.
                cell.AddAttribute(66, "TicketSource", context.Item?.TicketSource);
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, TicketStatuses>>(68);
            columns.AddAttribute(69, "Property", (Expression<Func<SSCListDTO, TicketStatuses>>)(x => x.TicketStatus));
            columns.AddAttribute(70, "Title", "Status");
            columns.AddAttribute(71, "CellTemplate", (RenderFragment<CellContext<SSCListDTO>>)(context => cell =>
            {
                cell.OpenComponent<TicketStatusChip>(72);
                cell.AddAttribute(73, "TicketStatus", context.Item?.TicketStatus);
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            // Format "F" is the full date/time pattern, long date plus long time, applied with the
            // current culture.
            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, DateTime>>(75);
            columns.AddAttribute(76, "Format", "F");
            // The .DateTime property takes the clock time as stored and drops its offset, so the
            // value is shown without any time-zone conversion.
            columns.AddAttribute(77, "Property", (Expression<Func<SSCListDTO, DateTime>>)(x => x.CreateDate.DateTime));
            columns.AddAttribute(78, "Title", "Create Date");
            columns.AddAttribute(79, "HeaderClass", "whitespace-nowrap");
            columns.CloseComponent();

            columns.OpenComponent<MudBlazor.PropertyColumn<SSCListDTO, DateTime>>(81);
            columns.AddAttribute(82, "Format", "F");
            columns.AddAttribute(83, "Property", (Expression<Func<SSCListDTO, DateTime>>)(x => x.LastSaveDate.DateTime));
            columns.AddAttribute(84, "Title", "Last Save Date");
            columns.AddAttribute(85, "HeaderClass", "whitespace-nowrap");
            columns.CloseComponent();

            // The title text appears exactly as written in the grid header.
            columns.OpenComponent<ForeignColumn<SSCListDTO, string, PublicUserListDTO>>(87);
            columns.AddAttribute(88, "Title", "Creatd By");
            columns.AddAttribute(89, "HeaderClass", "whitespace-nowrap");
            // Filtering is turned off for both user columns, while the other foreign columns keep
            // the grid's default behaviour.
            columns.AddAttribute(90, "Filterable", false);
            columns.AddAttribute(91, "EntitySet", "IdentityPublicUser");
            columns.AddAttribute(92, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(93, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.CreatedByUserID));
            columns.CloseComponent();

            columns.OpenComponent<ForeignColumn<SSCListDTO, string, PublicUserListDTO>>(95);
            columns.AddAttribute(96, "Title", "Last Saved By");
            columns.AddAttribute(97, "HeaderClass", "whitespace-nowrap");
            columns.AddAttribute(98, "Filterable", false);
            columns.AddAttribute(99, "EntitySet", "IdentityPublicUser");
            columns.AddAttribute(100, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddAttribute(101, "Property", (Expression<Func<SSCListDTO, string>>)(x => x.LastSavedByUserID));
            columns.CloseComponent();
        }));

        // The capture has to be added inside the open ShiftList frame, after its attributes, for
        // it to bind to that component. Blazor invokes it once the component instance exists,
        // which is what assigns the ShiftList property.
        builder.AddComponentReferenceCapture(102, value => ShiftList = (ShiftList<SSCListDTO>)value);
        builder.CloseComponent();
    }
}
