/*
 * Builds the CSI ticket editor in code through RenderTreeBuilder calls rather than markup.
 * BuildRenderTree wraps everything in a ShiftEntityForm that two-way binds Mode, TheItem and Key
 * back into this component's inherited state. Its content comes from BuildTabs, which gives
 * TicketTabs the BuildTicketInfo fragment; that fragment lays out the BuildFields grid and, below
 * it, an embedded survey frame. Each field helper follows the same pattern: a For expression that
 * ties validation to a property, the current value, and a ValueChanged callback whose setter
 * writes into TheItem. The Team lookup depends on the selected branch: it stays disabled until a
 * branch is chosen and is filtered by that branch's company.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using System;
using System.Linq.Expressions;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.CSI;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.CSI
{
    [Route("/CSIForm/{Key?}")]
    public class CSIForm : ShiftForm<CSIForm, CSIDTO>
    {
        int? activeVal;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals for each call site, so Blazor's diff can match
            // frames from one render to the next. Numbering restarts at 0 inside each fragment
            // because every fragment has its own sequence space.
            builder.OpenComponent<ShiftEntityForm<CSIDTO>>(0);
            builder.AddComponentParameter(1, "Title", "CSI");
            builder.AddComponentParameter(2, "Action", "CSI");
            builder.AddComponentParameter(3, "TypeAuthAction", global::SolsaTo.ActionTrees.Tickets.CSI);
            builder.AddComponentParameter(4, "Mode", Mode);
            // Each Changed callback writes the form's new value back into this component. Without
            // it, the next render would push the old Mode, item or key back into the form.
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => { Mode = value; }));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<CSIDTO>(this, value => { TheItem = value; }));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => { Key = value; }));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildTabs);
            // The captured instance is stored in FormContainer once the form has rendered. Until
            // then FormContainer keeps whatever value it had before.
            builder.AddComponentReferenceCapture(11, component => { FormContainer = (ShiftEntityForm<CSIDTO>)component; });
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TicketTabs<CSIEventListDTO>>(0);
            builder.AddComponentParameter(1, "EventEntitySet", "CSIEvent");
            builder.AddComponentParameter(2, "TheItem", TheItem);
            builder.AddComponentParameter(3, "TicketTypeName", TicketTypes.CSI);
            builder.AddComponentParameter(4, "Action", SolsaTo.ActionTrees.Tickets.CSI);
            builder.AddComponentParameter(5, "TicketInfo", (RenderFragment)BuildTicketInfo);
            builder.CloseComponent();
        }

        private void BuildTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildFields);
            builder.CloseComponent();

            // The card continues from sequence 2 because it is a sibling of the grid in the same
            // builder, and siblings need distinct sequence numbers.
            builder.OpenComponent<MudCard>(2);
            builder.AddComponentParameter(3, "Style", "margin-top:40px;");
            builder.AddComponentParameter(4, "Elevation", 3);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(0);
                card.AddComponentParameter(1, "Style", "padding:0;");
                card.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "iframe");
                    // TheItem.SurveyId is inserted into the frame address. A null id interpolates
                    // as an empty path segment.
                    content.AddAttribute(1, "src", $"https://info.example/surveys/{TheItem.SurveyId}?lng=1");
                    content.AddAttribute(2, "style", "height: 650px; width:100%;");
                    content.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildFields(RenderTreeBuilder builder)
        {
            // After the sequence come the lg, md, sm and xs widths on MudGrid's 12-column scale.
            // For example, 3,4,6,12 fits four fields per row on large screens, three on medium,
            // two on small and one on extra-small.
            AddItem(builder, 0, 3, 4, 6, 12, item => AddTextField(item, "Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));
            AddItem(builder, 1, 3, 4, 6, 12, item => AddTextField(item, "Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));
            AddItem(builder, 2, 3, 4, 6, 12, item => AddTextField(item, "Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));
            AddItem(builder, 3, 3, 4, 6, 12, item => AddTextField(item, "Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));
            AddItem(builder, 4, 3, 4, 6, 12, item => AddTextField(item, "VIN", () => TheItem.VIN, TheItem.VIN, value => TheItem.VIN = value));
            AddItem(builder, 5, 3, 4, 6, 12, item => AddTextField(item, "WIP", () => TheItem.WIP, TheItem.WIP, value => TheItem.WIP = value));
            AddItem(builder, 6, 3, 4, 6, 12, item => AddTextField(item, "Job Type", () => TheItem.JobType, TheItem.JobType, value => TheItem.JobType = value));

            // The date/time item is wider (6/8/12/12) and holds its own nested MudGrid, so the
            // picker's DateLg/TimeLg widths split this item rather than the outer row.
            AddItem(builder, 7, 6, 8, 12, 12, item =>
            {
                item.OpenComponent<MudGrid>(0);
                item.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildDateTimePicker);
                item.CloseComponent();
            });

            AddItem(builder, 8, 3, 4, 6, 12, item => AddEnumSelect(item, "Language", () => TheItem.Language, TheItem.Language, value => TheItem.Language = value, EnumItems<Languages>()));

            AddItem(builder, 9, 3, 4, 6, 12, item => AddAutocomplete<CompanyBranchListDTO>(item, "Branch", "IdentityCompanyBranch", () => TheItem.CompanyBranch, TheItem.CompanyBranch, value => TheItem.CompanyBranch = value));

            // Disabled is evaluated on each render. Once a branch is picked, its ValueChanged
            // callback re-renders the form and the Team lookup becomes enabled, now filtered by
            // the branch's company.
            AddItem(builder, 10, 3, 3, 6, 12, item => AddAutocomplete<TeamListDTO>(item, "Team", "IdentityTeam", () => TheItem.Team, TheItem.Team, value => TheItem.Team = value,
                TheItem.CompanyBranch == null,
                generator => generator.Add(FilterByBranchCompany)));

            AddItem(builder, 11, 3, 4, 6, 12, item => AddAutocomplete<CityListDTO>(item, "City", "IdentityCity", () => TheItem.City, TheItem.City, value => TheItem.City = value));

            AddItem(builder, 12, 6, 6, 6, 12, item => AddEnumSelect(item, "Source", () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value, EnumItems<TicketSources>()));

            // Priority takes its options from TicketPrioritySelectItemList instead of the
            // EnumItems listing used for Language and Source.
            AddItem(builder, 13, 6, 6, 6, 12, item => AddEnumSelect(item, "Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value, list =>
            {
                list.OpenComponent<TicketPrioritySelectItemList>(0);
                list.CloseComponent();
            }));
        }

        private void BuildDateTimePicker(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftDateTimePicker>(0);
            builder.AddComponentParameter(1, "DateLabel", "Date");
            builder.AddComponentParameter(2, "TimeLabel", "Time");
            // A width of 6 at sm and above puts date and time side by side within the nested grid.
            // At xs, 12 stacks them.
            builder.AddComponentParameter(3, "DateLg", 6);
            builder.AddComponentParameter(4, "DateMd", 6);
            builder.AddComponentParameter(5, "DateSm", 6);
            builder.AddComponentParameter(6, "DateXs", 12);
            builder.AddComponentParameter(7, "TimeLg", 6);
            builder.AddComponentParameter(8, "TimeMd", 6);
            builder.AddComponentParameter(9, "TimeSm", 6);
            builder.AddComponentParameter(10, "TimeXs", 12);
            // The For expression points validation messages at CSIDate. The value and its callback
            // below carry the actual data.
            builder.AddComponentParameter(11, "For", (Expression<Func<DateTimeOffset?>>)(() => TheItem.CSIDate));
            builder.AddComponentParameter(12, "DateTimeOffset", TheItem.CSIDate);
            builder.AddComponentParameter(13, "DateTimeOffsetChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { TheItem.CSIDate = value; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence space, so the inner literals 0 to 5 never
        /// clash between repeated calls. The sequence argument must still be unique among siblings,
        /// which BuildFields does by using 0 to 13.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int lg, int md, int sm, int xs, RenderFragment content)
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
        /// The value is passed separately from the For expression because For only names the
        /// property for validation. Creating the callback with this as the receiver makes the
        /// component re-render after the setter runs.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, string label, Expression<Func<string>> field, string value, Action<string> setter)
        {
            builder.OpenComponent<MudTextFieldExtended<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "For", field);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        }

        private void AddEnumSelect<TEnum>(RenderTreeBuilder builder, string label, Expression<Func<TEnum>> field, TEnum value, Action<TEnum> setter, RenderFragment items)
            where TEnum : struct, Enum
        {
            // OnlyValidateIfDirty is set to true for every enum select built here.
            builder.OpenComponent<MudSelectExtended<TEnum>>(0);
            builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setter));
            builder.AddComponentParameter(7, "ChildContent", items);
            builder.CloseComponent();
        }

        /// <summary>
        /// Produces one MudSelectItem per value returned by Enum.GetValues, in the order that call
        /// returns them. Each value's label comes from Describe().
        /// </summary>
        private static RenderFragment EnumItems<TEnum>() where TEnum : struct, Enum => builder =>
        {
            foreach (var value in Enum.GetValues<TEnum>())
            {
                // Reusing sequence 0 on every iteration is expected for loops. The diff treats
                // each pass as the same call site.
                builder.OpenComponent<MudSelectItem<TEnum>>(0);
                builder.AddComponentParameter(1, "Value", value);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, value.Describe())));
                builder.CloseComponent();
            }
        };

        private void AddAutocomplete<TEntity>(RenderTreeBuilder builder, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> field, ShiftEntitySelectDTO value, Action<ShiftEntitySelectDTO> setter,
            bool? disabled = null, Action<ODataFilterGenerator> filter = null) where TEntity : ShiftEntityListDTO
        {
            // Team, Branch and City all go through this helper, so they share the ShiftIdentityApi
            // base URL key and differ only in entity set, type and optional extras.
            builder.OpenComponent<ShiftAutocomplete<TEntity>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "EntitySet", entitySet);
            builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(4, "For", field);
            // Disabled and Filter are added only when the caller supplies them, so other lookups
            // keep the component's own defaults. Their sequence numbers stay fixed whether or not
            // they are added.
            if (disabled.HasValue)
                builder.AddComponentParameter(5, "Disabled", disabled.Value);
            if (filter != null)
                builder.AddComponentParameter(6, "Filter", filter);
            builder.AddComponentParameter(7, "Value", value);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, setter));
            builder.CloseComponent();
        }

        void HandleHoveredValueChanged(int? val)
        {
            activeVal = val;
        }

        /// <summary>
        /// Narrows the Team lookup to teams of the selected branch's company. For example, a branch
        /// whose CompanyId is 7 sets Field "CompanyId" and Value 7.
        /// </summary>
        private void FilterByBranchCompany(ODataFilter f)
        {
            f.Field = "CompanyId";
            // If no branch is selected, or its Data is not a CompanyBranchListDTO, Value becomes
            // null.
            f.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
