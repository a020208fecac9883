/*
 * Shows an authorized page at /VOCList that lists VOC records in a ShiftList grid bound to the
 * "VOC" entity set, with selection, export and a dense layout. All markup is built by hand in
 * BuildRenderTree: one ShiftList component gets its settings as parameters, a toolbar fragment
 * holding a status-update button, and a ChildContent fragment that declares the columns in display
 * order. Several columns use cell templates that leave a cell empty when its value is zero, unset,
 * or not meaningful until the record is closed. Company, branch and user columns resolve IDs
 * through ForeignColumn against the identity service base URL read from configuration. A reference
 * capture stores the rendered grid in ShiftList so the toolbar button is handed that live grid.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.VOC;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.VOC;

[Route("/VOCList")]
[Authorize]
public class VOCList : ComponentBase
{
    /// <summary>
    /// Read only for the "ShiftIdentity:BaseUrl" key, once for each foreign column on every render;
    /// GetValue returns null when the key is missing.
    /// </summary>
    [Inject] IConfiguration Configuration { get; set; }
    /// <summary>
    /// Assigned only by the reference capture at the end of BuildRenderTree, so it stays null until
    /// the grid has been created and the capture has run.
    /// </summary>
    public ShiftList<VOCListDTO> ShiftList { get; set; }

    /// <summary>
    /// Every sequence number below is a fixed literal that Blazor's diff uses to match frames
    /// between renders, so each must stay unique and constant; new frames take new numbers rather
    /// than computed or reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftList<VOCListDTO>>(0);
        builder.AddComponentParameter(1, "EntitySet", "VOC");
        builder.AddComponentParameter(2, "Title", "VOC");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.VOC.VOCAccess);
        builder.AddComponentParameter(4, "EnableSelection", true);
        builder.AddComponentParameter(5, "DisableActionColumn", true);
        builder.AddComponentParameter(6, "Dense", true);
        // Passes the VOCForm type itself, not an instance, for the grid to use.
        builder.AddComponentParameter(7, "ComponentType", typeof(VOCForm));
        builder.AddComponentParameter(8, "EnableExport", true);
        // The lambda reads the ShiftList property when the toolbar fragment runs, not when
        // BuildRenderTree builds it, so the button sees whatever the reference capture has stored
        // by then.
        builder.AddAttribute(9, "ToolbarStartTemplate", (RenderFragment)(toolbarBuilder =>
        {
            toolbarBuilder.OpenComponent<UpdateStatusButton<VOCListDTO>>(10);
            toolbarBuilder.AddComponentParameter(11, "ShiftList", ShiftList);
            toolbarBuilder.CloseComponent();
        }));
        // Columns appear in the grid in the order they are opened here, and each OpenComponent
        // must be matched by a CloseComponent before the next column starts.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, TicketPriority>>(13);
            columnsBuilder.AddComponentParameter(14, "Property", (Expression<Func<VOCListDTO, TicketPriority>>)(x => x.TicketPriority));
            columnsBuilder.AddComponentParameter(15, "Title", "Priority");
            columnsBuilder.AddComponentParameter(16, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<TicketPriorityChip>(17);
                // The chip receives the raw enum value and does its own display; the Property
                // expression still names the column's data.
                cellBuilder.AddComponentParameter(18, "Priority", context.Item.TicketPriority);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(19, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, TicketStatuses>>(20);
            columnsBuilder.AddComponentParameter(21, "Property", (Expression<Func<VOCListDTO, TicketStatuses>>)(x => x.TicketStatus));
            columnsBuilder.AddComponentParameter(22, "Title", "Status");
            columnsBuilder.AddComponentParameter(23, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<VOCStatusChip>(24);
                // Unlike the other templates, this one uses a null-conditional read, so a null
                // item passes null to the chip instead of throwing.
                cellBuilder.AddComponentParameter(25, "VOCStatus", context.Item?.TicketStatus);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(26, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, TicketActions?>>(27);
            columnsBuilder.AddComponentParameter(28, "Property", (Expression<Func<VOCListDTO, TicketActions?>>)(x => x.TicketAction));
            columnsBuilder.AddComponentParameter(29, "Title", "Ticket Action");
            columnsBuilder.AddComponentParameter(30, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                // The null check comes first, and the lifted comparison also rejects zero and
                // negative values: a null action or a zero-valued member leaves the cell blank,
                // while any positive member is rendered through Describe.
                if (context.Item.TicketAction is not null && context.Item.TicketAction > 0)
                {
                    cellBuilder.AddContent(31, context.Item.TicketAction.Describe());
                }
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(32, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, VOCType>>(33);
            columnsBuilder.AddComponentParameter(34, "Property", (Expression<Func<VOCListDTO, VOCType>>)(x => x.VOCType));
            columnsBuilder.AddComponentParameter(35, "Title", "VOC Type");
            columnsBuilder.AddComponentParameter(36, "CellClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(37, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                // Zero or negative enum values render nothing; for example a record whose VOCType
                // is the zero member shows an empty cell rather than that member's description.
                if (context.Item.VOCType > 0)
                {
                    cellBuilder.AddContent(38, context.Item.VOCType.Describe());
                }
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(39, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, VOCCategory>>(40);
            columnsBuilder.AddComponentParameter(41, "Property", (Expression<Func<VOCListDTO, VOCCategory>>)(x => x.VOCCategory));
            columnsBuilder.AddComponentParameter(42, "Title", "VOC Category");
            columnsBuilder.AddComponentParameter(43, "CellClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(44, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                if (context.Item.VOCCategory > 0)
                {
                    cellBuilder.AddContent(45, context.Item.VOCCategory.Describe());
                }
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(46, "        \n\n        ");

            // CompanyID is a string key looked up in the IdentityCompany set at the configured
            // base URL; the branch column below repeats this pattern with CompanyBranchID.
            columnsBuilder.OpenComponent<ForeignColumn<VOCListDTO, string, CompanyListDTO>>(47);
            columnsBuilder.AddComponentParameter(48, "Title", "Company");
            columnsBuilder.AddComponentParameter(49, "EntitySet", "IdentityCompany");
            columnsBuilder.AddComponentParameter(50, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(51, "Property", (Expression<Func<VOCListDTO, string>>)(x => x.CompanyID));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(52, "\n\n        ");

            columnsBuilder.OpenComponent<ForeignColumn<VOCListDTO, string, CompanyBranchListDTO>>(53);
            columnsBuilder.AddComponentParameter(54, "Title", "Branch");
            columnsBuilder.AddComponentParameter(55, "EntitySet", "IdentityCompanyBranch");
            columnsBuilder.AddComponentParameter(56, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(57, "Property", (Expression<Func<VOCListDTO, string>>)(x => x.CompanyBranchID));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(58, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, DateTimeOffset>>(59);
            columnsBuilder.AddComponentParameter(60, "Property", (Expression<Func<VOCListDTO, DateTimeOffset>>)(x => x.CloseDate));
            columnsBuilder.AddComponentParameter(61, "Title", "Close Date");
            columnsBuilder.AddComponentParameter(62, "CellClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(63, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                // Both conditions are needed: MinValue marks a close date that was never set, and
                // even a set date stays hidden unless the status is Closed, so a reopened record
                // with an old date shows a blank cell.
                if (context.Item.CloseDate != DateTimeOffset.MinValue && context.Item.TicketStatus == TicketStatuses.Closed)
                {
                    // DateTime keeps the clock time as recorded at its offset and drops the offset
                    // itself, so no conversion to the viewer's zone happens here.
                    cellBuilder.AddContent(64, context.Item.CloseDate.DateTime);
                }
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(65, "\n        \n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, int?>>(66);
            columnsBuilder.AddComponentParameter(67, "Property", (Expression<Func<VOCListDTO, int?>>)(x => x.Duration));
            columnsBuilder.AddComponentParameter(68, "Title", "Duration");
            columnsBuilder.AddComponentParameter(69, "CellTemplate", (RenderFragment<CellContext<VOCListDTO>>)(context => cellBuilder =>
            {
                // Duration is shown only for closed records; for any other status the cell is left
                // empty whatever Duration holds.
                if (context.Item.TicketStatus == TicketStatuses.Closed)
                {
                    cellBuilder.AddContent(70, context.Item.Duration);
                }
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(71, "\n\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, DateTime>>(72);
            // "F" is the standard full date and long time pattern, formatted with the current
            // culture.
            columnsBuilder.AddComponentParameter(73, "Format", "F");
            // The column's property projects CreateDate through DateTime, so values are shown
            // without their offset, as in the close date cell.
            columnsBuilder.AddComponentParameter(74, "Property", (Expression<Func<VOCListDTO, DateTime>>)(x => x.CreateDate.DateTime));
            columnsBuilder.AddComponentParameter(75, "Title", "Create Date");
            columnsBuilder.AddComponentParameter(76, "CellClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(77, "\n        ");

            columnsBuilder.OpenComponent<PropertyColumn<VOCListDTO, DateTime>>(78);
            columnsBuilder.AddComponentParameter(79, "Format", "F");
            columnsBuilder.AddComponentParameter(80, "Property", (Expression<Func<VOCListDTO, DateTime>>)(x => x.LastSaveDate.DateTime));
            columnsBuilder.AddComponentParameter(81, "Title", "Last Save Date");
            columnsBuilder.AddComponentParameter(82, "CellClass", "whitespace-nowrap");
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(83, "\n\n        ");

            columnsBuilder.OpenComponent<ForeignColumn<VOCListDTO, string, PublicUserListDTO>>(84);
            columnsBuilder.AddComponentParameter(85, "Title", "Creatd By");
            columnsBuilder.AddComponentParameter(86, "HeaderClass", "whitespace-nowrap");
            // Filtering is turned off for both user columns, while the company and branch columns
            // keep the grid's default.
            columnsBuilder.AddComponentParameter(87, "Filterable", false);
            columnsBuilder.AddComponentParameter(88, "EntitySet", "IdentityPublicUser");
            columnsBuilder.AddComponentParameter(89, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(90, "Property", (Expression<Func<VOCListDTO, string>>)(x => x.CreatedByUserID));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(91, "\n\n        ");

            columnsBuilder.OpenComponent<ForeignColumn<VOCListDTO, string, PublicUserListDTO>>(92);
            columnsBuilder.AddComponentParameter(93, "Title", "Last Saved By");
            columnsBuilder.AddComponentParameter(94, "HeaderClass", "whitespace-nowrap");
            columnsBuilder.AddComponentParameter(95, "Filterable", false);
            columnsBuilder.AddComponentParameter(96, "EntitySet", "IdentityPublicUser");
            columnsBuilder.AddComponentParameter(97, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columnsBuilder.AddComponentParameter(98, "Property", (Expression<Func<VOCListDTO, string>>)(x => x.LastSavedByUserID));
            columnsBuilder.CloseComponent();
        }));
        // Stores the ShiftList instance once it exists, which the toolbar fragment then passes on
        // to UpdateStatusButton.
        builder.AddComponentReferenceCapture(99, value =>
        {
            ShiftList = (ShiftList<VOCListDTO>)value;
        });
        // Closes the ShiftList opened at sequence 0, after its parameters, both fragments and the
        // reference capture have been added.
        builder.CloseComponent();
    }
}
