/*
 * Renders a login-protected form for a general ticket by building the Blazor render tree in code.
 * BuildRenderTree wraps everything in ShiftEntityForm and binds it two ways to the inherited Mode,
 * TheItem and Key. The form's content nests TicketTabs, whose TicketInfo slot holds a MudGrid of
 * fields. AddGridItem places each field, and AddTextField, AddEnumSelect or an autocomplete set up
 * by AddAutocompleteParameters creates it, with each setter writing straight into TheItem. The
 * Team autocomplete follows the branch: it is disabled until a branch is chosen and is filtered by
 * that branch's company.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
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
using System.Text.Json;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.GeneralTicket;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.General
{
    /// <summary>
    /// The {Key} URL segment fills the Key parameter, which BuildRenderTree hands to the entity
    /// form and takes back through KeyChanged.
    /// </summary>
    [Route("/GeneralTicketForm/{Key}")]
    [Authorize]
    public class GeneralTicketForm : ShiftForm<GeneralTicketForm, GeneralTicketDTO>
    {
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Each *Changed callback copies the child's new value back into this component's property,
        /// so the form and this page share one Mode, item and key. Creating the callbacks with this
        /// as receiver makes the page re-render after each change.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftEntityForm<GeneralTicketDTO>>(0);
            builder.AddComponentParameter(1, "Action", "GeneralTicket");
            builder.AddComponentParameter(2, "Title", "General Ticket");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.GeneralInquiry);
            builder.AddComponentParameter(4, "Mode", Mode);
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<GeneralTicketDTO>(this, value => TheItem = value));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));
            // ChildContent is a delegate, so BuildTabs reads TheItem when the form renders its
            // content, not at the moment this line runs.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            // TicketTabs gets the same TheItem and action tree as the form, plus the entity set
            // its event list is loaded from.
            builder.OpenComponent<TicketTabs<GeneralTicketEventListDTO>>(11);
            builder.AddComponentParameter(12, "EventEntitySet", "GeneralTicketEvent");
            builder.AddComponentParameter(13, "TheItem", TheItem);
            builder.AddComponentParameter(14, "TicketTypeName", TicketTypes.GeneralTicket);
            builder.AddComponentParameter(15, "Action", SolsaTo.ActionTrees.Tickets.GeneralInquiry);
            // The ticket fields are handed over as a fragment, so TicketTabs decides where and
            // when they appear.
            builder.AddAttribute(16, "TicketInfo", (RenderFragment)BuildTicketInfo);
            builder.CloseComponent();
        }

        private void BuildTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(17);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)BuildFields);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each block's base sequence leaves room for every offset its helpers use. AddGridItem
        /// takes base to base+5, so the field starts at base+6. For example, Gender's item starts
        /// at 31, its select at 37, and the default options reach 37+11 = 48, so the next item can
        /// safely start at 50.
        /// </summary>
        private void BuildFields(RenderTreeBuilder builder)
        {
            // On MudBlazor's 12-column grid, widths 3/4/6/12 give four fields per row on large
            // screens, three on medium, two on small and one on extra-small.
            AddGridItem(builder, 19, 3, 4, 6, 12, item =>
                AddTextField(item, 25, "Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));

            AddGridItem(builder, 31, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 37, "Gender", () => TheItem.Gender, TheItem.Gender, value => TheItem.Gender = value));

            AddGridItem(builder, 50, 3, 4, 6, 12, item =>
            {
                item.OpenComponent<MudDatePickerExtended>(56);
                item.AddComponentParameter(57, "Label", "Birthdate");
                // The lambda is cast because AddComponentParameter takes an object, and an untyped
                // lambda cannot be converted to object.
                item.AddComponentParameter(58, "For", (Expression<Func<DateTime?>>)(() => TheItem.Birthdate));
                item.AddComponentParameter(59, "Date", TheItem.Birthdate);
                item.AddComponentParameter(60, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => TheItem.Birthdate = value));
                item.CloseComponent();
            });

            AddGridItem(builder, 62, 3, 4, 6, 12, item =>
                AddTextField(item, 68, "Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));

            AddGridItem(builder, 74, 3, 4, 6, 12, item =>
                AddTextField(item, 80, "Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));

            AddGridItem(builder, 86, 3, 4, 6, 12, item =>
                AddTextField(item, 92, "Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));

            AddGridItem(builder, 98, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 104, "Type", () => TheItem.GeneralTicketType, TheItem.GeneralTicketType, value => TheItem.GeneralTicketType = value));

            AddGridItem(builder, 117, 3, 4, 6, 12, item =>
                AddTextField(item, 123, "Vehicle", () => TheItem.Vehicle, TheItem.Vehicle, value => TheItem.Vehicle = value));

            AddGridItem(builder, 129, 3, 4, 6, 12, item =>
                AddTextField(item, 135, "Current Vehicle", () => TheItem.CurrentVehicle, TheItem.CurrentVehicle, value => TheItem.CurrentVehicle = value));

            AddGridItem(builder, 141, 3, 4, 6, 12, item =>
                AddTextField(item, 147, "Campaign Name", () => TheItem.CampaignName, TheItem.CampaignName, value => TheItem.CampaignName = value));

            AddGridItem(builder, 153, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 159, "Language", () => TheItem.Language, TheItem.Language, value => TheItem.Language = value));

            AddGridItem(builder, 172, 3, 4, 6, 12, item =>
            {
                item.OpenComponent<ShiftAutocomplete<CityListDTO>>(178);
                // The autocomplete is opened here and its parameters are added by the helper; the
                // component must stay open until the helper returns.
                AddAutocompleteParameters(item, 179, "City", "IdentityCity", () => TheItem.City, TheItem.City, value => TheItem.City = value);
                item.CloseComponent();
            });

            AddGridItem(builder, 186, 3, 4, 6, 12, item =>
            {
                item.OpenComponent<ShiftAutocomplete<CompanyBranchListDTO>>(192);
                AddAutocompleteParameters(item, 193, "Branch", "IdentityCompanyBranch", () => TheItem.CompanyBranch, TheItem.CompanyBranch, value => TheItem.CompanyBranch = value);
                item.CloseComponent();
            });

            AddGridItem(builder, 200, 3, 4, 6, 12, item =>
            {
                item.OpenComponent<ShiftAutocomplete<TeamListDTO>>(206);
                // Team stays disabled while no branch is chosen, and its query gets
                // FilterTeamsByBranchCompany added to its filters. The filter reads TheItem when
                // it runs, so it follows the current branch.
                AddAutocompleteParameters(item, 207, "Team", "IdentityTeam", () => TheItem.Team, TheItem.Team, value => TheItem.Team = value,
                    disabled: TheItem.CompanyBranch is null,
                    filter: filters => filters.Add(FilterTeamsByBranchCompany));
                item.CloseComponent();
            });

            AddGridItem(builder, 216, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 222, "Source", () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value));

            AddGridItem(builder, 235, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 241, "Platform", () => TheItem.Platform, TheItem.Platform, value => TheItem.Platform = value));

            AddGridItem(builder, 254, 3, 4, 6, 12, item =>
                AddEnumSelect(item, 260, "Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value,
                    options =>
                    {
                        options.OpenComponent<TicketPrioritySelectItemList>(268);
                        options.CloseComponent();
                    }));

            // Subject and Message take 12 columns on every size, so each fills a whole row.
            AddGridItem(builder, 270, 12, 12, 12, 12, item =>
                AddTextField(item, 276, "Subject", () => TheItem.Subject, TheItem.Subject, value => TheItem.Subject = value, lines: 2));

            AddGridItem(builder, 283, 12, 12, 12, 12, item =>
                AddTextField(item, 289, "Message", () => TheItem.Message, TheItem.Message, value => TheItem.Message = value, lines: 5));
        }

        /// <summary>
        /// Uses sequence through sequence+5; callers must start the next item above that range.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int sequence, int lg, int md, int sm, int xs, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "lg", lg);
            builder.AddComponentParameter(sequence + 2, "md", md);
            builder.AddComponentParameter(sequence + 3, "sm", sm);
            builder.AddComponentParameter(sequence + 4, "xs", xs);
            builder.AddAttribute(sequence + 5, "ChildContent", content);
            builder.CloseComponent();
        }

        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, Expression<Func<string>> field, string value, Action<string> setValue, int? lines = null)
        {
            builder.OpenComponent<MudTextFieldExtended<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", label);
            // Lines is left out when no count is given, but its offset stays reserved. For and
            // later parameters keep the same sequence numbers whether or not Lines is sent, which
            // lets render diffing match frames between renders.
            if (lines.HasValue)
                builder.AddComponentParameter(sequence + 2, "Lines", lines.Value);
            builder.AddComponentParameter(sequence + 3, "For", field);
            builder.AddComponentParameter(sequence + 4, "Value", value);
            builder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// OnlyValidateIfDirty holds off validation until the user has changed the select. Without
        /// an options fragment, items are generated from the enum using offsets +8 to +11, which is
        /// why callers leave twelve numbers per select.
        /// </summary>
        private void AddEnumSelect<TEnum>(RenderTreeBuilder builder, int sequence, string label, Expression<Func<TEnum>> field, TEnum value, Action<TEnum> setValue, RenderFragment options = null)
            where TEnum : struct, Enum
        {
            builder.OpenComponent<MudSelectExtended<TEnum>>(sequence);
            builder.AddComponentParameter(sequence + 1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(sequence + 2, "Label", label);
            builder.AddComponentParameter(sequence + 3, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(sequence + 4, "For", field);
            builder.AddComponentParameter(sequence + 5, "Value", value);
            builder.AddComponentParameter(sequence + 6, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setValue));
            // The null-coalescing choice means a caller's options fragment fully replaces the
            // generated one; the two are never merged.
            builder.AddAttribute(sequence + 7, "ChildContent", options ?? BuildEnumOptions<TEnum>(sequence + 8));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment rather than writing frames directly, so it can be passed as
        /// ChildContent and runs inside the select's own render.
        /// </summary>
        private static RenderFragment BuildEnumOptions<TEnum>(int sequence) where TEnum : struct, Enum
        {
            return builder =>
            {
                // Every loop pass reuses the same sequence numbers; Blazor accepts this for frames
                // made in a loop. Values come in the order Enum.GetValues returns them, which is
                // by underlying value.
                foreach (var option in Enum.GetValues<TEnum>())
                {
                    builder.OpenComponent<MudSelectItem<TEnum>>(sequence);
                    builder.AddComponentParameter(sequence + 1, "Value", option);
                    // The item's visible text comes from Describe on the value, while Value
                    // carries the enum itself.
                    builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 3, option.Describe())));
                    builder.CloseComponent();
                }
            };
        }

        /// <summary>
        /// Adds parameters only, onto whatever component the caller has just opened. The caller
        /// must therefore call OpenComponent before and CloseComponent after. Disabled and Filter
        /// keep their offsets reserved even when skipped, so Value and ValueChanged stay at +6 and
        /// +7.
        /// </summary>
        private void AddAutocompleteParameters(RenderTreeBuilder builder, int sequence, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> field, ShiftEntitySelectDTO value, Action<ShiftEntitySelectDTO> setValue, bool? disabled = null, Action<ODataFilterGenerator> filter = null)
        {
            builder.AddComponentParameter(sequence, "Label", label);
            builder.AddComponentParameter(sequence + 1, "EntitySet", entitySet);
            // BaseUrlKey tells the autocomplete to use the ShiftIdentityApi base address rather
            // than the default one.
            builder.AddComponentParameter(sequence + 2, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(sequence + 3, "For", field);
            if (disabled.HasValue)
                builder.AddComponentParameter(sequence + 4, "Disabled", disabled.Value);
            if (filter != null)
                builder.AddComponentParameter(sequence + 5, "Filter", filter);
            builder.AddComponentParameter(sequence + 6, "Value", value);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, setValue));
        }

        /// <summary>
        /// Limits teams to those whose CompanyId equals the chosen branch's company.
        /// </summary>
        private void FilterTeamsByBranchCompany(ODataFilter filter)
        {
            filter.Field = "CompanyId";
            // If no branch is set, or its Data is not a CompanyBranchListDTO, the value is null;
            // the field stays CompanyId either way.
            filter.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
