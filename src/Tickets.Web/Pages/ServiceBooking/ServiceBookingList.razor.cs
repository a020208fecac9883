/*
 * Renders a service booking list page by building its component tree in code and not in Razor
 * markup. BuildRenderTree configures one ShiftList over the ServiceBooking entity set, adds a
 * status-update button to its toolbar and keeps a reference to the list in ShiftList. BuildColumns
 * passes each column through one of two helpers: AddPropertyColumn for values read straight from
 * the DTO, and AddForeignColumn for IDs shown through identity lookups at the configured
 * ShiftIdentity base URL. Each column gets a base sequence number spaced ten apart, so each helper
 * can add parameters at fixed offsets.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.ServiceBooking;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.ServiceBooking
{
    [Route("/ServiceBookingList")]
    [Authorize]
    public class ServiceBookingList : ComponentBase
    {
        private const string LinkIcon = Icons.Material.Filled.Link;

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree once the list component exists, and
        /// handed to the toolbar button so it can act on the list.
        /// </summary>
        public ShiftSoftware.ShiftBlazor.Components.ShiftList<Tickets.Shared.DTOs.ServiceBooking.ServiceBookingListDTO>? ShiftList { get; set; }

        [Parameter]
        public string? RelatedServiceReminderId { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftSoftware.ShiftBlazor.Components.ShiftList<ServiceBookingListDTO>>(0);
            builder.AddComponentParameter(1, "EntitySet", "ServiceBooking");
            builder.AddComponentParameter(2, "Title", "Service Booking");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.ServiceBooking);
            builder.AddComponentParameter(4, "EnableSelection", true);
            builder.AddComponentParameter(5, "DisableActionColumn", true);
            builder.AddComponentParameter(6, "Dense", true);
            builder.AddComponentParameter(7, "Height", "70vh");
            builder.AddComponentParameter(8, "ComponentType", typeof(ServiceBookingForm));
            builder.AddComponentParameter(9, "EnableExport", true);
            // The toolbar fragment reads ShiftList when it renders. On the first pass the capture
            // may not have run yet, so the button gets whatever value the property holds at that
            // moment.
            builder.AddAttribute(10, "ToolbarStartTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<UpdateStatusButton<ServiceBookingListDTO>>(0);
                toolbar.AddComponentParameter(1, "ShiftList", ShiftList);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildColumns);
            // Reference captures run after the component is created, which is why this can be the
            // last attribute before closing the component.
            builder.AddComponentReferenceCapture(12, value => ShiftList = (ShiftSoftware.ShiftBlazor.Components.ShiftList<ServiceBookingListDTO>)value);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder columns)
        {
            // Bases step by ten because AddPropertyColumn uses offsets +1 to +5 and
            // AddForeignColumn uses +1 to +6. Priority at 0 takes 0 to 5, and Name at 10 takes 10
            // to 15, so no two parameters share a number.
            AddPropertyColumn(columns, 0, x => x.TicketPriority, "Priority", cellTemplate: context => cell =>
            {
                cell.OpenComponent<TicketPriorityChip>(0);
                cell.AddComponentParameter(1, "Priority", context.Item.TicketPriority);
                cell.CloseComponent();
            });

            AddPropertyColumn(columns, 10, x => x.Name, "Name");
            AddPropertyColumn(columns, 20, x => x.Phone, "Phone");
            AddPropertyColumn(columns, 30, x => x.Vehicle, "Model");
            AddPropertyColumn(columns, 40, x => x.Kilometerage, "Kilometerage");

            AddPropertyColumn(columns, 50, x => x.ServiceBookingServiceReminderLinksCount, "Related Service Reminders", "whitespace-nowrap", cellTemplate: context => cell =>
            {
                // A count of zero or less leaves the cell empty. For example, a count of 2 renders
                // a small warning chip with a link icon and the text 2.
                if (context.Item.ServiceBookingServiceReminderLinksCount > 0)
                {
                    cell.OpenComponent<MudChip<ServiceBookingListDTO>>(0);
                    cell.AddComponentParameter(1, "Color", Color.Warning);
                    cell.AddComponentParameter(2, "Icon", LinkIcon);
                    cell.AddComponentParameter(3, "Size", Size.Small);
                    cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, context.Item.ServiceBookingServiceReminderLinksCount)));
                    cell.CloseComponent();
                }
            });

            // Company, branch, team and city all bind a string ID property and look up their
            // labels from the matching identity entity set.
            AddForeignColumn(columns, 60, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, CompanyListDTO>), "Company", "IdentityCompany", x => x.CompanyID);
            AddForeignColumn(columns, 70, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, CompanyBranchListDTO>), "Branch", "IdentityCompanyBranch", x => x.CompanyBranchID);
            AddForeignColumn(columns, 80, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, TeamListDTO>), "Team", "IdentityTeam", x => x.TeamID);
            AddForeignColumn(columns, 90, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, CityListDTO>), "City", "IdentityCity", x => x.CityID);

            AddPropertyColumn(columns, 100, x => x.BookingDate.DateTime, "Booking Date", "whitespace-nowrap", "F", context => cell =>
            {
                // The null-conditional chain lifts the comparison, so a missing item compares as
                // false and the cell stays blank. A default BookingDate (DateTime.MinValue) is
                // also left blank and not shown as year one.
                if (context?.Item?.BookingDate.DateTime > DateTime.MinValue)
                    cell.AddContent(0, context.Item.BookingDate.DateTime);
            });

            AddPropertyColumn(columns, 110, x => x.TicketSource, "Source", cellTemplate: context => cell =>
            {
                cell.OpenComponent<TicketSourceChip>(0);
                cell.AddComponentParameter(1, "TicketSource", context.Item?.TicketSource);
                cell.CloseComponent();
            });

            AddPropertyColumn(columns, 120, x => x.TicketStatus, "Status", cellTemplate: context => cell =>
            {
                cell.OpenComponent<TicketStatusChip>(0);
                cell.AddComponentParameter(1, "TicketStatus", context.Item?.TicketStatus);
                cell.CloseComponent();
            });

            // The "F" format gives the full date and long time pattern of the current culture.
            AddPropertyColumn(columns, 130, x => x.CreateDate.DateTime, "Create Date", "whitespace-nowrap", "F");
            AddPropertyColumn(columns, 140, x => x.LastSaveDate.DateTime, "Last Save Date", "whitespace-nowrap", "F");

            // Passing true makes both user columns keep their header on one line and turns off
            // filtering for them.
            AddForeignColumn(columns, 150, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, PublicUserListDTO>), "Creatd By", "IdentityPublicUser", x => x.CreatedByUserID, true);
            AddForeignColumn(columns, 160, typeof(ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ServiceBookingListDTO, string, PublicUserListDTO>), "Last Saved By", "IdentityPublicUser", x => x.LastSavedByUserID, true);
        }

        /// <summary>
        /// Null optional arguments are skipped, not passed as null, so the column keeps its own
        /// defaults. The skipped offsets stay reserved, so the remaining parameters keep the same
        /// sequence numbers on every render, and Blazor's diff depends on that.
        /// </summary>
        private static void AddPropertyColumn<TProperty>(
            RenderTreeBuilder builder,
            int sequence,
            Expression<Func<ServiceBookingListDTO, TProperty>> property,
            string title,
            string? headerClass = null,
            string? format = null,
            RenderFragment<CellContext<ServiceBookingListDTO>>? cellTemplate = null)
        {
            // TProperty comes from the lambda. For example, x => x.BookingDate.DateTime makes this
            // a PropertyColumn of DateTime.
            builder.OpenComponent<PropertyColumn<ServiceBookingListDTO, TProperty>>(sequence);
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
        /// Takes the column type as a Type because the third generic argument (the lookup DTO)
        /// differs per column. The non-generic OpenComponent overload lets one helper serve all of
        /// them.
        /// </summary>
        private void AddForeignColumn(
            RenderTreeBuilder builder,
            int sequence,
            Type columnType,
            string title,
            string entitySet,
            Expression<Func<ServiceBookingListDTO, string>> property,
            bool userColumn = false)
        {
            builder.OpenComponent(sequence, columnType);
            builder.AddComponentParameter(sequence + 1, "Title", title);
            if (userColumn)
            {
                builder.AddComponentParameter(sequence + 2, "HeaderClass", "whitespace-nowrap");
                builder.AddComponentParameter(sequence + 3, "Filterable", false);
            }
            builder.AddComponentParameter(sequence + 4, "EntitySet", entitySet);
            // Reads the base URL from configuration each time a column is built. GetValue returns
            // null when the ShiftIdentity:BaseUrl key is absent.
            builder.AddComponentParameter(sequence + 5, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            builder.AddComponentParameter(sequence + 6, "Property", property);
            builder.CloseComponent();
        }
    }
}
