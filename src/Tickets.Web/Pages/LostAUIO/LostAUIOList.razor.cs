/*
 * Renders the Lost AUIO list page as a single ShiftList grid of LostAUIOListDTO rows, built in
 * code inside BuildRenderTree rather than from markup. The grid gets its entity set, authorization
 * action, selection, export and form type first, then a toolbar fragment and a column fragment.
 * Enum columns show a chip or Describe() text, identity columns point at the ShiftIdentity base
 * URL from configuration, and date columns use the DateTime part of each offset. A reference
 * capture stores the grid instance in ShiftList, and the toolbar's UpdateStatusButton reads that
 * same property.
 */
using System;
using System.Linq.Expressions;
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
using SolsaTo.ActionTrees;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.LostAUIO;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.LostAUIO;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.LostAUIO
{
    /// <summary>
    /// The page is served at /LostAUIOList, and [Authorize] with no policy means only authenticated
    /// users get through routing authorization.
    /// </summary>
    [Route("/LostAUIOList")]
    [Authorize]
    public class LostAUIOList : ComponentBase
    {
        /// <summary>
        /// Only the ShiftIdentity:BaseUrl key is read, once per identity column on every render; if
        /// the key is absent, GetValue returns null and null is passed as BaseUrl.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// This is not a [Parameter], so a parent never sets it; only the reference capture at the
        /// end of BuildRenderTree assigns it.
        /// </summary>
        public ShiftList<LostAUIOListDTO> ShiftList { get; set; }

        /// <summary>
        /// This runs on every render, so ShiftList receives newly built fragments and expression
        /// trees each time, not cached ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The literal sequence numbers let Blazor's diff match frames between renders; each
            // must stay tied to its call site and keep increasing through the method, or the diff
            // rebuilds subtrees instead of updating them.
            builder.OpenComponent<ShiftList<LostAUIOListDTO>>(0);
            builder.AddComponentParameter(1, "EntitySet", "LostAUIO");
            builder.AddComponentParameter(2, "Title", "Lost AUIO");
            // The global:: prefix makes the name resolve from the root namespace, so the Tickets
            // segment cannot bind to the enclosing Tickets namespace tree.
            builder.AddComponentParameter(3, "TypeAuthAction", global::SolsaTo.ActionTrees.Tickets.LostAUIO);
            builder.AddComponentParameter(4, "EnableSelection", true);
            builder.AddComponentParameter(5, "DisableActionColumn", true);
            builder.AddComponentParameter(6, "Dense", true);
            builder.AddComponentParameter(7, "Height", "70vh");
            builder.AddComponentParameter(8, "ComponentType", typeof(LostAUIOForm));
            builder.AddComponentParameter(9, "EnableExport", true);
            // The lambda reads the ShiftList property when the fragment executes, not when it is
            // created here, so the button gets whatever instance the capture at the end of this
            // method has stored.
            builder.AddComponentParameter(10, "ToolbarStartTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<UpdateStatusButton<LostAUIOListDTO>>(11);
                toolbar.AddComponentParameter(12, "ShiftList", ShiftList);
                toolbar.CloseComponent();
            }));
            // The columns appear in the grid in the order they are opened below, so moving a block
            // moves that column.
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, TicketPriority>>(14);
                // The Property expression drives sorting, filtering and the default cell text for
                // the raw enum, while the CellTemplate replaces only what the cell shows, here a
                // priority chip.
                columns.AddComponentParameter(15, "Property", (Expression<Func<LostAUIOListDTO, TicketPriority>>)(x => x.TicketPriority));
                columns.AddComponentParameter(16, "Title", "Priority");
                columns.AddComponentParameter(17, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.OpenComponent<TicketPriorityChip>(18);
                    cell.AddComponentParameter(19, "Priority", context.Item.TicketPriority);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                // With no CellTemplate, this column and the next two show the string property as
                // it is.
                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, string>>(21);
                columns.AddComponentParameter(22, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.Name));
                columns.AddComponentParameter(23, "Title", "Name");
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, string>>(25);
                columns.AddComponentParameter(26, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.Phone));
                columns.AddComponentParameter(27, "Title", "Phone");
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, string>>(29);
                columns.AddComponentParameter(30, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.VIN));
                columns.AddComponentParameter(31, "Title", "Model");
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, CustomerNotVisitingReasons>>(33);
                columns.AddComponentParameter(34, "Property", (Expression<Func<LostAUIOListDTO, CustomerNotVisitingReasons>>)(x => x.ReasonForNotVisiting));
                columns.AddComponentParameter(35, "Title", "Reason");
                columns.AddComponentParameter(36, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    // Describe() turns the enum into display text for the cell only; sorting and
                    // filtering still work on the enum value given as Property.
                    cell.AddContent(37, context.Item.ReasonForNotVisiting.Describe());
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, CustomerNotReachedReasons>>(39);
                columns.AddComponentParameter(40, "Property", (Expression<Func<LostAUIOListDTO, CustomerNotReachedReasons>>)(x => x.CustomerNotReachedReason));
                columns.AddComponentParameter(41, "Title", "Not Reached Reason");
                columns.AddComponentParameter(42, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.AddContent(43, context.Item.CustomerNotReachedReason.Describe());
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, NewVehicleTypes>>(45);
                columns.AddComponentParameter(46, "Property", (Expression<Func<LostAUIOListDTO, NewVehicleTypes>>)(x => x.NewVehicleType));
                columns.AddComponentParameter(47, "Title", "New Vehicle Type");
                columns.AddComponentParameter(48, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.AddContent(49, context.Item.NewVehicleType.Describe());
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, QualityIssueCategories>>(51);
                columns.AddComponentParameter(52, "Property", (Expression<Func<LostAUIOListDTO, QualityIssueCategories>>)(x => x.QualityIssueCategory));
                columns.AddComponentParameter(53, "Title", "Qualtiy Issue Category");
                columns.AddComponentParameter(54, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.AddContent(55, context.Item.QualityIssueCategory.Describe());
                }));
                columns.CloseComponent();

                // The type arguments are the row type, the string key type and the related DTO;
                // Property picks the ID on the row, while EntitySet and BaseUrl tell the column
                // where the related records are fetched.
                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, CompanyListDTO>>(57);
                columns.AddComponentParameter(58, "Title", "Company");
                columns.AddComponentParameter(59, "EntitySet", "IdentityCompany");
                // Each identity column reads the same configuration key on its own, so changing
                // the key means changing every ForeignColumn block.
                columns.AddComponentParameter(60, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(61, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.CompanyID));
                columns.CloseComponent();

                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, CompanyBranchListDTO>>(63);
                columns.AddComponentParameter(64, "Title", "Branch");
                columns.AddComponentParameter(65, "EntitySet", "IdentityCompanyBranch");
                columns.AddComponentParameter(66, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(67, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.CompanyBranchID));
                columns.CloseComponent();

                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, TeamListDTO>>(69);
                columns.AddComponentParameter(70, "Title", "Team");
                columns.AddComponentParameter(71, "EntitySet", "IdentityTeam");
                columns.AddComponentParameter(72, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(73, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.TeamID));
                columns.CloseComponent();

                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, CityListDTO>>(75);
                columns.AddComponentParameter(76, "Title", "City");
                columns.AddComponentParameter(77, "EntitySet", "IdentityCity");
                columns.AddComponentParameter(78, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(79, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.CityID));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, DateTime>>(81);
                // "F" is the .NET full date/time pattern, a long date followed by a long time.
                columns.AddComponentParameter(82, "Format", "F");
                // DateTimeOffset.DateTime drops the offset, so values compare by clock reading
                // alone: 10:00+03:00 sorts after 09:00+00:00 even though it is 07:00 UTC, two
                // hours earlier.
                columns.AddComponentParameter(83, "Property", (Expression<Func<LostAUIOListDTO, DateTime>>)(x => x.LastVisitDate.DateTime));
                columns.AddComponentParameter(84, "Title", "Last Visit Date");
                columns.AddComponentParameter(85, "HeaderClass", "whitespace-nowrap");
                columns.AddComponentParameter(86, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    // The null-conditional makes this a lifted comparison, so a null context or
                    // Item gives null > MinValue, which is false. An unset LastVisitDate equals
                    // default(DateTimeOffset), which is MinValue, so the cell stays empty instead
                    // of showing year 0001.
                    if (context?.Item?.LastVisitDate > DateTimeOffset.MinValue)
                    {
                        cell.AddContent(87, context.Item.LastVisitDate.DateTime);
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, TicketSources>>(89);
                columns.AddComponentParameter(90, "Property", (Expression<Func<LostAUIOListDTO, TicketSources>>)(x => x.TicketSource));
                columns.AddComponentParameter(91, "Title", "Source");
                columns.AddComponentParameter(92, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.OpenComponent<TicketSourceChip>(93);
                    // Item?. passes a nullable value, so the chip gets null if the row itself is
                    // null.
                    cell.AddComponentParameter(94, "TicketSource", context.Item?.TicketSource);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, TicketStatuses>>(96);
                columns.AddComponentParameter(97, "Property", (Expression<Func<LostAUIOListDTO, TicketStatuses>>)(x => x.TicketStatus));
                columns.AddComponentParameter(98, "Title", "Status");
                columns.AddComponentParameter(99, "CellTemplate", (RenderFragment<CellContext<LostAUIOListDTO>>)(context => cell =>
                {
                    cell.OpenComponent<TicketStatusChip>(100);
                    cell.AddComponentParameter(101, "TicketStatus", context.Item?.TicketStatus);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, DateTime>>(103);
                columns.AddComponentParameter(104, "Format", "F");
                columns.AddComponentParameter(105, "Property", (Expression<Func<LostAUIOListDTO, DateTime>>)(x => x.CreateDate.DateTime));
                columns.AddComponentParameter(106, "Title", "Create Date");
                columns.AddComponentParameter(107, "HeaderClass", "whitespace-nowrap");
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<LostAUIOListDTO, DateTime>>(109);
                columns.AddComponentParameter(110, "Format", "F");
                columns.AddComponentParameter(111, "Property", (Expression<Func<LostAUIOListDTO, DateTime>>)(x => x.LastSaveDate.DateTime));
                columns.AddComponentParameter(112, "Title", "Last Save Date");
                columns.AddComponentParameter(113, "HeaderClass", "whitespace-nowrap");
                columns.CloseComponent();

                // Created-by and last-saved-by both resolve user IDs against IdentityPublicUser;
                // filtering is switched off on these two columns.
                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, PublicUserListDTO>>(115);
                columns.AddComponentParameter(116, "Title", "Creatd By");
                columns.AddComponentParameter(117, "HeaderClass", "whitespace-nowrap");
                columns.AddComponentParameter(118, "Filterable", false);
                columns.AddComponentParameter(119, "EntitySet", "IdentityPublicUser");
                columns.AddComponentParameter(120, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(121, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.CreatedByUserID));
                columns.CloseComponent();

                columns.OpenComponent<ForeignColumn<LostAUIOListDTO, string, PublicUserListDTO>>(123);
                columns.AddComponentParameter(124, "Title", "Last Saved By");
                columns.AddComponentParameter(125, "HeaderClass", "whitespace-nowrap");
                columns.AddComponentParameter(126, "Filterable", false);
                columns.AddComponentParameter(127, "EntitySet", "IdentityPublicUser");
                columns.AddComponentParameter(128, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
                columns.AddComponentParameter(129, "Property", (Expression<Func<LostAUIOListDTO, string>>)(x => x.LastSavedByUserID));
                columns.CloseComponent();
            }));
            // Blazor calls this action with the created ShiftList instance as object, hence the
            // cast. Reference capture frames must follow all parameter frames of their component,
            // which is why it comes after the last AddComponentParameter.
            builder.AddComponentReferenceCapture(130, value => ShiftList = (ShiftList<LostAUIOListDTO>)value);
            // This closes the ShiftList frame opened at the start of the method; every
            // OpenComponent here is matched by exactly one CloseComponent.
            builder.CloseComponent();
        }
    }
}
