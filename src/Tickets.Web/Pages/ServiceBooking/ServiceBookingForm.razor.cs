/*
 * Builds a booking page by hand through RenderTreeBuilder. The page puts a ServiceBookingDTO
 * inside ShiftEntityForm and shows its fields in the ticket-info part of TicketTabs.
 * BuildTicketInfo lays the fields out in a MudGrid through AddItem, and each input comes from
 * TextField, EnumSelect, EnumItems or AddAutocompleteParameters. Each input gets a For expression,
 * the current value read from TheItem, and a ValueChanged callback that writes back into TheItem,
 * so TheItem holds the form state that all helpers share. The team lookup depends on the branch:
 * it stays disabled until a branch is picked, and its query is filtered by that branch's company.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.ServiceBooking;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.ActionTrees;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.ServiceBooking
{
    /// <summary>
    /// The Key route segment lands in the Key property, which is passed to the entity form and
    /// updated when the form changes it.
    /// </summary>
    [Route("/ServiceBookingForm/{Key}")]
    [Authorize]
    public class ServiceBookingForm : ShiftForm<ServiceBookingForm, ServiceBookingDTO>
    {
        [Inject] IConfiguration Configuration { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders,
        /// so they must not be computed or reordered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftEntityForm<ServiceBookingDTO>>(0);
            builder.AddComponentParameter(1, "Action", "ServiceBooking");
            builder.AddComponentParameter(2, "Title", "Service Booking");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.ServiceBooking);
            // Each bound parameter goes with a Changed callback that assigns back into the page.
            // Because the page is the receiver, Blazor re-renders it after the assignment, and the
            // new Mode, TheItem or Key reach the children.
            builder.AddComponentParameter(4, "Mode", Mode);
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => { Mode = value; }));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<ServiceBookingDTO>(this, value => { TheItem = value; }));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => { Key = value; }));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TicketTabs<ServiceBookingEventListDTO>>(11);
                tabs.AddComponentParameter(12, "EventEntitySet", "ServiceBookingEvent");
                tabs.AddComponentParameter(13, "TheItem", TheItem);
                tabs.AddComponentParameter(14, "TicketTypeName", TicketTypes.ServiceBooking);
                tabs.AddComponentParameter(15, "Action", SolsaTo.ActionTrees.Tickets.ServiceBooking);
                // The method group becomes the TicketInfo fragment, so BuildTicketInfo only runs
                // when TicketTabs renders it, and it reads TheItem at that time.
                tabs.AddAttribute(16, "TicketInfo", (RenderFragment)BuildTicketInfo);
                // An empty fragment, so TicketTabs gets no extra tabs.
                tabs.AddAttribute(17, "AdditionalTabs", (RenderFragment)(_ => { }));
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                // The value argument is read now, at render time, while the expression and the
                // setter act on TheItem later. A new TheItem therefore needs a re-render before
                // the fields show it.
                AddItem(grid, 2, TextField("Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));
                AddItem(grid, 3, TextField("Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));
                AddItem(grid, 4, TextField("Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));
                AddItem(grid, 5, TextField("Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));
                AddItem(grid, 6, TextField("Vehicle", () => TheItem.Vehicle, TheItem.Vehicle, value => TheItem.Vehicle = value));
                AddItem(grid, 7, TextField("VIN", () => TheItem.VIN, TheItem.VIN, value => TheItem.VIN = value));
                // Kilometerage goes through the string TextField. InputType.Number only changes
                // the browser input, not the bound type.
                AddItem(grid, 8, TextField("Kilometerage", () => TheItem.Kilometerage, TheItem.Kilometerage, value => TheItem.Kilometerage = value, inputType: InputType.Number));
                AddItem(grid, 9, TextField("Service Type", () => TheItem.ServiceType, TheItem.ServiceType, value => TheItem.ServiceType = value));

                AddItem(grid, 10, EnumSelect("Language", () => TheItem.Language, TheItem.Language, value => TheItem.Language = value,
                    EnumItems<Languages>(language => language.Describe())));

                // The autocomplete component type differs per field, so the component is opened
                // here. AddAutocompleteParameters fills sequences 1 to 6 between the open and
                // close.
                AddItem(grid, 11, branch =>
                {
                    branch.OpenComponent<ShiftAutocomplete<CompanyBranchListDTO>>(0);
                    AddAutocompleteParameters(branch, "Branch", "IdentityCompanyBranch", () => TheItem.CompanyBranch, TheItem.CompanyBranch, value => TheItem.CompanyBranch = value);
                    branch.CloseComponent();
                });

                AddItem(grid, 12, team =>
                {
                    team.OpenComponent<ShiftAutocomplete<TeamListDTO>>(0);
                    AddAutocompleteParameters(team, "Team", "IdentityTeam", () => TheItem.Team, TheItem.Team, value => TheItem.Team = value);
                    // This is re-evaluated on every render. Picking a branch sets
                    // TheItem.CompanyBranch and re-renders the page, which enables the team
                    // lookup. Clearing the branch disables it again.
                    team.AddComponentParameter(7, "Disabled", TheItem.CompanyBranch == null);
                    // Any extra parameter here must use a sequence above 6, after the shared ones.
                    // The filter delegate only registers FilterTeamsByBranchCompany, which reads
                    // the branch when the generator calls it.
                    team.AddComponentParameter(8, "Filter", new Action<ODataFilterGenerator>(x => x.Add(FilterTeamsByBranchCompany)));
                    team.CloseComponent();
                });

                AddItem(grid, 13, city =>
                {
                    city.OpenComponent<ShiftAutocomplete<CityListDTO>>(0);
                    AddAutocompleteParameters(city, "City", "IdentityCity", () => TheItem.City, TheItem.City, value => TheItem.City = value);
                    city.CloseComponent();
                });

                AddItem(grid, 14, EnumSelect("Source", () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value,
                    EnumItems<TicketSources>(source => source.ToString())));

                // Priority items come from a dedicated list component rather than from EnumItems.
                AddItem(grid, 15, EnumSelect("Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value,
                    items =>
                    {
                        items.OpenComponent<TicketPrioritySelectItemList>(0);
                        items.CloseComponent();
                    }));

                // The picker sits in its own nested MudGrid inside a wider item (lg 6, md 8) so it
                // can split date and time into columns.
                AddItem(grid, 16, dateGrid =>
                {
                    dateGrid.OpenComponent<MudGrid>(0);
                    dateGrid.AddAttribute(1, "ChildContent", (RenderFragment)(picker =>
                    {
                        picker.OpenComponent<ShiftDateTimePicker>(2);
                        picker.AddComponentParameter(3, "DateLabel", "Date");
                        picker.AddComponentParameter(4, "TimeLabel", "Time");
                        // On a 12-column grid, date and time are half width each from sm upward
                        // and stack full width on xs.
                        picker.AddComponentParameter(5, "DateLg", 6);
                        picker.AddComponentParameter(6, "DateMd", 6);
                        picker.AddComponentParameter(7, "DateSm", 6);
                        picker.AddComponentParameter(8, "DateXs", 12);
                        picker.AddComponentParameter(9, "TimeLg", 6);
                        picker.AddComponentParameter(10, "TimeMd", 6);
                        picker.AddComponentParameter(11, "TimeSm", 6);
                        picker.AddComponentParameter(12, "TimeXs", 12);
                        picker.AddComponentParameter(13, "For", (Expression<Func<DateTimeOffset?>>)(() => TheItem.BookingDate));
                        picker.AddComponentParameter(14, "DateTimeOffset", TheItem.BookingDate);
                        picker.AddComponentParameter(15, "DateTimeOffsetChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { TheItem.BookingDate = value; }));
                        picker.CloseComponent();
                    }));
                    dateGrid.CloseComponent();
                }, lg: 6, md: 8, sm: 12, xs: 12);

                // Message spans all 12 columns at every breakpoint and shows five lines.
                AddItem(grid, 17, TextField("Message", () => TheItem.Message, TheItem.Message, value => TheItem.Message = value, lines: 5),
                    lg: 12, md: 12, sm: 12, xs: 12);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each item its own sequence scope, so the inner numbers 0 to 5 repeat
        /// safely across items, and the outer sequence tells items apart. The default widths
        /// 3/4/6/12 give four items per row on lg, three on md, two on sm and one on xs.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, RenderFragment content, int lg = 3, int md = 4, int sm = 6, int xs = 12)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "lg", lg);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "sm", sm);
            builder.AddComponentParameter(4, "xs", xs);
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The fragment captures all arguments in a closure. Optional parameters are added only
        /// when supplied, and skipping sequences 2 or 3 is allowed because the numbers still rise.
        /// </summary>
        private RenderFragment TextField(string label, Expression<Func<string>> field, string value, Action<string> setValue, InputType? inputType = null, int? lines = null) => builder =>
        {
            builder.OpenComponent<MudTextFieldExtended<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            if (inputType.HasValue)
                builder.AddComponentParameter(2, "InputType", inputType.Value);
            if (lines.HasValue)
                builder.AddComponentParameter(3, "Lines", lines.Value);
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        };

        /// <summary>
        /// OnlyValidateIfDirty keeps validation messages away until the user changes the selection.
        /// The caller supplies the option items, either from EnumItems or from a component.
        /// </summary>
        private RenderFragment EnumSelect<TEnum>(string label, Expression<Func<TEnum>> field, TEnum value, Action<TEnum> setValue, RenderFragment items) => builder =>
        {
            builder.OpenComponent<MudSelectExtended<TEnum>>(0);
            builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setValue));
            builder.AddAttribute(7, "ChildContent", items);
            builder.CloseComponent();
        };

        /// <summary>
        /// Adds one MudSelectItem per enum value, in the order Enum.GetValues returns them. The
        /// caller's function picks the text, for example ToString for sources. Reusing the same
        /// sequence numbers on each loop pass is the normal pattern for repeated frames.
        /// </summary>
        private static RenderFragment EnumItems<TEnum>(Func<TEnum, string> text) where TEnum : struct, Enum => builder =>
        {
            foreach (var item in Enum.GetValues<TEnum>())
            {
                builder.OpenComponent<MudSelectItem<TEnum>>(0);
                builder.AddComponentParameter(1, "Value", item);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, text(item))));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Writes sequences 1 to 6 into a component the caller has already opened, so the caller
        /// must open it before this call and close it after. All three lookups load from the
        /// ShiftIdentityApi base URL with a different entity set.
        /// </summary>
        private void AddAutocompleteParameters(RenderTreeBuilder builder, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> field, ShiftEntitySelectDTO value, Action<ShiftEntitySelectDTO> setValue)
        {
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "EntitySet", entitySet);
            builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, setValue));
        }

        /// <summary>
        /// Builds a CompanyId equals filter from the chosen branch. If no branch is chosen, or its
        /// Data is not a CompanyBranchListDTO, the value becomes null.
        /// </summary>
        void FilterTeamsByBranchCompany(ODataFilter f)
        {
            f.Field = "CompanyId";
            f.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
