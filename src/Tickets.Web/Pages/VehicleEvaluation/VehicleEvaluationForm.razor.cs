/*
 * A routed, authorized page that builds a vehicle evaluation ticket form entirely in C#
 * render-tree code rather than Razor markup. BuildRenderTree wraps everything in a
 * ShiftEntityForm, which hosts TicketTabs, whose TicketInfo fragment is a MudGrid of input fields.
 * Each field reads from TheItem and writes back through a ValueChanged callback, so TheItem is the
 * single state every input edits. The Add helpers emit one component each, and AddGridItem wraps
 * each one in a render region so every helper can number its own frames from zero.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Tickets.Shared.DTOs.VehicleEvaluation;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using Tickets.Shared.ConstantsAndLookups;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Rendering;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.VehicleEvaluation
{
    [Route("/VehicleEvaluationForm/{Key}")]
    [Authorize]
    public class VehicleEvaluationForm:ShiftForm<VehicleEvaluationForm, VehicleEvaluationDTO>
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        /// <summary>
        /// Mode, TheItem and Key are each passed with a matching Changed callback that assigns the
        /// new value back onto this page, so the inner ShiftEntityForm can change them. Because the
        /// callbacks are created with this as receiver, each one also re-renders this component
        /// afterwards.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftEntityForm<VehicleEvaluationDTO>>(0);
            builder.AddComponentParameter(1, "Action", "VehicleEvaluation");
            builder.AddComponentParameter(2, "Title", "Vehicle Evaluation");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.VehicleEvaluation);
            builder.AddComponentParameter(4, "Mode", Mode);
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<VehicleEvaluationDTO>(this, value => TheItem = value));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));
            // The method group is cast to RenderFragment so BuildTabs runs as the form's child
            // content whenever the form renders it.
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            // Sequence numbers here continue from 11 upward; within one method they only need to
            // stay fixed and increasing for Blazor's diffing to match frames between renders.
            builder.OpenComponent<TicketTabs<VehicleEvaluationEventListDTO>>(11);
            builder.AddComponentParameter(12, "EventEntitySet", "VehicleEvaluationEvent");
            builder.AddComponentParameter(13, "TheItem", TheItem);
            builder.AddComponentParameter(14, "TicketTypeName", TicketTypes.VehicleEvaluation);
            builder.AddComponentParameter(15, "Action", SolsaTo.ActionTrees.Tickets.VehicleEvaluation);
            builder.AddComponentParameter(16, "TicketInfo", (RenderFragment)BuildTicketInfo);
            builder.CloseComponent();
        }

        private void BuildTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(17);
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)BuildFields);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field sits in its own grid item with a distinct region sequence and lg, md, sm and
        /// xs column widths; most use 3/4/6/12, so on a medium screen three fields share a row of
        /// twelve columns.
        /// </summary>
        private void BuildFields(RenderTreeBuilder builder)
        {
            AddGridItem(builder, 19, 3, 4, 6, 12, b =>
                AddTextField(b, "Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));

            AddGridItem(builder, 31, 3, 4, 6, 12, b =>
                AddTextField(b, "Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));

            AddGridItem(builder, 43, 3, 4, 6, 12, b =>
                AddTextField(b, "Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));

            AddGridItem(builder, 55, 3, 4, 6, 12, b =>
                AddTextField(b, "Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));

            AddGridItem(builder, 67, 3, 4, 6, 12, b =>
                AddTextField(b, "Vehicle", () => TheItem.Vehicle, TheItem.Vehicle, value => TheItem.Vehicle = value));

            AddGridItem(builder, 79, 3, 4, 6, 12, b =>
                AddTextField(b, "Kilometerage", () => TheItem.Kilometerage, TheItem.Kilometerage, value => TheItem.Kilometerage = value, inputType: InputType.Number));

            AddGridItem(builder, 92, 3, 4, 6, 12, b =>
                AddEnumSelect(b, "Language", () => TheItem.Language, TheItem.Language, value => TheItem.Language = value,
                    EnumItems<Languages>(x => x.Describe())));

            AddGridItem(builder, 111, 3, 4, 6, 12, b =>
                AddAutocomplete(b, typeof(ShiftAutocomplete<CompanyBranchListDTO>), "Branch", "IdentityCompanyBranch",
                    () => TheItem.CompanyBranch, TheItem.CompanyBranch, value => TheItem.CompanyBranch = value));

            // Team stays disabled until a branch is picked. The flag is recomputed on every
            // render, so the re-render that follows the Branch ValueChanged callback enables it.
            // The filter limits Team options through FilterByBranchCompany.
            AddGridItem(builder, 125, 3, 3, 6, 12, b =>
                AddAutocomplete(b, typeof(ShiftAutocomplete<TeamListDTO>), "Team", "IdentityTeam",
                    () => TheItem.Team, TheItem.Team, value => TheItem.Team = value,
                    disabled: TheItem.CompanyBranch == null,
                    filter: x => x.Add(FilterByBranchCompany)));

            AddGridItem(builder, 141, 3, 4, 6, 12, b =>
                AddAutocomplete(b, typeof(ShiftAutocomplete<CityListDTO>), "City", "IdentityCity",
                    () => TheItem.City, TheItem.City, value => TheItem.City = value));

            AddGridItem(builder, 155, 3, 4, 6, 12, b =>
                AddEnumSelect(b, "Source", () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value,
                    EnumItems<TicketSources>(x => x.ToString())));

            // Priority options come from a TicketPrioritySelectItemList component instead of
            // EnumItems, so that component decides which items appear.
            AddGridItem(builder, 174, 3, 4, 6, 12, b =>
                AddEnumSelect(b, "Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value,
                    items =>
                    {
                        items.OpenComponent<TicketPrioritySelectItemList>(0);
                        items.CloseComponent();
                    }));

            // Booking date takes a wider cell (6 of 12 on large screens, 8 on medium) because it
            // holds both a date and a time picker.
            AddGridItem(builder, 190, 6, 8, 12, 12, BuildBookingDate);

            AddGridItem(builder, 213, 12, 12, 12, 12, b =>
                AddTextField(b, "Message", () => TheItem.Message, TheItem.Message, value => TheItem.Message = value, lines: 5));
        }

        private void BuildBookingDate(RenderTreeBuilder builder)
        {
            // A nested MudGrid gives the date and time pickers their own columns: side by side at
            // 6 each on lg and md, and a full row each on sm and xs.
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<ShiftDateTimePicker>(0);
                grid.AddComponentParameter(1, "DateLabel", "Date");
                grid.AddComponentParameter(2, "TimeLabel", "Time");
                grid.AddComponentParameter(3, "DateLg", 6);
                grid.AddComponentParameter(4, "DateMd", 6);
                grid.AddComponentParameter(5, "DateSm", 12);
                grid.AddComponentParameter(6, "DateXs", 12);
                grid.AddComponentParameter(7, "TimeLg", 6);
                grid.AddComponentParameter(8, "TimeMd", 6);
                grid.AddComponentParameter(9, "TimeSm", 12);
                grid.AddComponentParameter(10, "TimeXs", 12);
                // The For expression points the picker at the BookingDate property, while
                // DateTimeOffset and its Changed callback carry the actual value in both
                // directions.
                grid.AddComponentParameter(11, "For", (Expression<Func<DateTimeOffset?>>)(() => TheItem.BookingDate));
                grid.AddComponentParameter(12, "DateTimeOffset", TheItem.BookingDate);
                grid.AddComponentParameter(13, "DateTimeOffsetChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => TheItem.BookingDate = value));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion starts a fresh sequence-number space, so the content can start its own
        /// numbering at 0 without clashing with other grid items. Each call site must still pass
        /// its own constant sequence, for example 19 for Full Name and 31 for Phone.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int sequence, int lg, int md, int sm, int xs, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "lg", lg);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "sm", sm);
            builder.AddComponentParameter(4, "xs", xs);
            builder.AddComponentParameter(5, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// InputType and Lines are added only when supplied, so otherwise the text field keeps its
        /// own defaults. Skipping sequence 2 or 3 is fine, since the numbers only need to increase.
        /// Kilometerage passes InputType.Number, and Message passes 5 lines.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, string label, Expression<Func<string>> field, string value, Action<string> setValue, InputType? inputType = null, int? lines = null)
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
        }

        /// <summary>
        /// Builds a typed select whose options come from the items fragment, which is either
        /// EnumItems or a custom item list component.
        /// </summary>
        private void AddEnumSelect<TEnum>(RenderTreeBuilder builder, string label, Expression<Func<TEnum>> field, TEnum value, Action<TEnum> setValue, RenderFragment items)
        {
            builder.OpenComponent<MudSelectExtended<TEnum>>(0);
            builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setValue));
            builder.AddComponentParameter(7, "ChildContent", items);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that, when rendered, emits one MudSelectItem for each value in
        /// Enum.GetValues order, labelled by the text delegate. Language uses Describe and Source
        /// uses ToString. The foreach variable is fresh on each iteration, so each item's
        /// ChildContent closure shows its own value.
        /// </summary>
        private static RenderFragment EnumItems<TEnum>(Func<TEnum, string> text) where TEnum : struct, Enum => builder =>
        {
            foreach (var item in Enum.GetValues<TEnum>())
            {
                builder.OpenComponent<MudSelectItem<TEnum>>(0);
                builder.AddComponentParameter(1, "Value", item);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text(item))));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// The component type is only known at runtime (the generic ShiftAutocomplete over a list
        /// DTO), so the Type overload of OpenComponent is used. Disabled and Filter are set only
        /// when given; Branch and City pass neither.
        /// </summary>
        private void AddAutocomplete(RenderTreeBuilder builder, Type componentType, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> field, ShiftEntitySelectDTO? value, Action<ShiftEntitySelectDTO?> setValue, bool? disabled = null, Action<ODataFilterGenerator>? filter = null)
        {
            builder.OpenComponent(0, componentType);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "EntitySet", entitySet);
            // Branch, Team and City all load their options through this same BaseUrlKey value.
            builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(4, "For", field);
            if (disabled.HasValue)
                builder.AddComponentParameter(5, "Disabled", disabled.Value);
            if (filter != null)
                builder.AddComponentParameter(6, "Filter", filter);
            builder.AddComponentParameter(7, "Value", value);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO?>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// Filters Team options on CompanyId. If no branch is selected, or its Data is not a
        /// CompanyBranchListDTO, the value is null. For example, a branch whose CompanyId is 7
        /// makes the filter CompanyId with value 7.
        /// </summary>
        private void FilterByBranchCompany(ODataFilter filter)
        {
            filter.Field = "CompanyId";
            filter.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
