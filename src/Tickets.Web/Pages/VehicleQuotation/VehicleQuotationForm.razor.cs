/*
 * Builds the edit form for a vehicle quotation ticket in C# render-tree code instead of Razor
 * markup. BuildRenderTree wraps everything in a ShiftEntityForm that is bound two-way to Mode,
 * TheItem and Key. Inside it sits TicketTabs, which receives a ticket-info fragment that lays the
 * fields out on a MudGrid. Each field comes from a small fragment factory (TextField, EnumSelect
 * or one of the autocompletes), and RenderItem places it in a responsive MudItem. Edits go
 * straight into TheItem through ValueChanged callbacks. The team picker depends on the chosen
 * branch: it stays disabled until a branch is set and filters teams by that branch's company.
 */
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using Tickets.Shared.ConstantsAndLookups;
using Microsoft.AspNetCore.Authorization;
using Tickets.Shared.Enums;
using Microsoft.Extensions.Configuration;
using SolsaTo.Models;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using System.Linq.Expressions;
using SolsaTo.Models.Enums;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using Tickets.Shared.DTOs.VehicleQuotation;
using Tickets.Web.Shared;
using SolsaTo.ActionTrees;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace Tickets.Web.Pages.VehicleQuotation;

[Route("/VehicleQuotationForm/{Key}")]
[Authorize]
public class VehicleQuotationForm : ShiftForm<VehicleQuotationForm, VehicleQuotationDTO>
{
    [Inject] IConfiguration Configuration { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftEntityForm<VehicleQuotationDTO>>(0);
        builder.AddComponentParameter(1, "Action", "VehicleQuotation");
        builder.AddComponentParameter(2, "Title", "Ticket");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.VehicleQuotations);
        builder.AddComponentParameter(4, "Mode", Mode);
        // Each callback is created with this as receiver, so a change reported by the child form
        // both updates the local property and re-renders this component.
        builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
        builder.AddComponentParameter(6, "Value", TheItem);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<VehicleQuotationDTO>(this, value => TheItem = value));
        builder.AddComponentParameter(8, "Key", Key);
        builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));
        // The method group is cast to RenderFragment so the form renders the tabs as its child
        // content; the tabs are rebuilt from the current TheItem on every render.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();
    }

    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TicketTabs<VehicleQuotationEventListDTO>>(0);
        builder.AddComponentParameter(1, "EventEntitySet", "VehicleQuotationEvent");
        builder.AddComponentParameter(2, "TheItem", TheItem);
        builder.AddComponentParameter(3, "TicketTypeName", TicketTypes.VehicleQuotation);
        builder.AddComponentParameter(4, "Action", SolsaTo.ActionTrees.Tickets.VehicleQuotations);
        // The ticket-info grid is handed to TicketTabs as a fragment, so TicketTabs decides where
        // it appears.
        builder.AddAttribute(5, "TicketInfo", (RenderFragment)RenderTicketInfo);
        builder.CloseComponent();
    }

    private void RenderTicketInfo(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            // The four numbers after the sequence are column spans out of 12 for lg, md, sm and
            // xs. For example, 3, 4, 6, 12 gives four fields per row on large screens, three on
            // medium, two on small and one on extra small. The value argument is read from TheItem
            // when this fragment runs, so it reflects the model at each render.
            RenderItem(grid, 0, 3, 4, 6, 12, TextField("Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));
            RenderItem(grid, 1, 3, 4, 6, 12, TextField("Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));
            RenderItem(grid, 2, 3, 4, 6, 12, TextField("Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));
            RenderItem(grid, 3, 3, 4, 6, 12, TextField("Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));
            // Type and Language option labels come from Describe(), while Source below uses the
            // raw enum names.
            RenderItem(grid, 4, 3, 4, 6, 12, EnumSelect("Type", () => TheItem.VehicleQuotationType, TheItem.VehicleQuotationType, value => TheItem.VehicleQuotationType = value,
                EnumItems<VehicleQuotationTypes>(x => x.Describe())));
            RenderItem(grid, 5, 3, 4, 6, 12, TextField("Campaign Name", () => TheItem.CampaignName, TheItem.CampaignName, value => TheItem.CampaignName = value));
            RenderItem(grid, 6, 3, 4, 6, 12, TextField("Vehicle", () => TheItem.Vehicle, TheItem.Vehicle, value => TheItem.Vehicle = value));
            RenderItem(grid, 7, 3, 4, 6, 12, TextField("Trade-In Vehicle", () => TheItem.TradeInVehicle, TheItem.TradeInVehicle, value => TheItem.TradeInVehicle = value));
            RenderItem(grid, 8, 3, 4, 6, 12, EnumSelect("Language", () => TheItem.Language, TheItem.Language, value => TheItem.Language = value,
                EnumItems<Languages>(x => x.Describe())));
            RenderItem(grid, 9, 3, 4, 6, 12, RenderBranch);
            RenderItem(grid, 10, 3, 3, 6, 12, RenderTeam);
            RenderItem(grid, 11, 3, 4, 6, 12, RenderCity);
            RenderItem(grid, 12, 6, 6, 6, 12, EnumSelect("Source", () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value,
                EnumItems<TicketSources>(x => x.ToString())));
            // Priority options come from a separate list component instead of EnumItems, so their
            // order and text are defined there.
            RenderItem(grid, 13, 6, 6, 6, 12, EnumSelect("Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value,
                items =>
                {
                    items.OpenComponent<TicketPrioritySelectItemList>(0);
                    items.CloseComponent();
                }));
            // Message spans all 12 columns at every breakpoint and is shown as a five-line text
            // box.
            RenderItem(grid, 14, 12, 12, 12, 12, TextField("Message", () => TheItem.Message, TheItem.Message, value => TheItem.Message = value, 5));
        }));
        builder.CloseComponent();
    }

    private void RenderBranch(RenderTreeBuilder builder)
    {
        // Options come from the IdentityCompanyBranch entity set, at the base URL found under the
        // ShiftIdentityApi key.
        builder.OpenComponent<ShiftAutocomplete<CompanyBranchListDTO>>(0);
        builder.AddComponentParameter(1, "Label", "Branch");
        builder.AddComponentParameter(2, "EntitySet", "IdentityCompanyBranch");
        builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
        builder.AddComponentParameter(4, "For", (Expression<Func<ShiftEntitySelectDTO>>)(() => TheItem.CompanyBranch));
        builder.AddComponentParameter(5, "Value", TheItem.CompanyBranch);
        // Setting the branch triggers a re-render, which recomputes the team picker's Disabled
        // flag and its company filter from the new branch.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, value => TheItem.CompanyBranch = value));
        builder.CloseComponent();
    }

    private void RenderTeam(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftAutocomplete<TeamListDTO>>(0);
        builder.AddComponentParameter(1, "Label", "Team");
        builder.AddComponentParameter(2, "EntitySet", "IdentityTeam");
        builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
        builder.AddComponentParameter(4, "For", (Expression<Func<ShiftEntitySelectDTO>>)(() => TheItem.Team));
        // Team cannot be chosen until a branch is picked, because its filter needs the branch's
        // company.
        builder.AddComponentParameter(5, "Disabled", TheItem.CompanyBranch == null);
        // The filter delegate runs later, at query time, so FilterByBranchCompany reads whatever
        // branch is selected then, not the branch at render time.
        builder.AddComponentParameter(6, "Filter", new System.Action<ODataFilterGenerator>(filter => filter.Add(FilterByBranchCompany)));
        builder.AddComponentParameter(7, "Value", TheItem.Team);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, value => TheItem.Team = value));
        builder.CloseComponent();
    }

    private void RenderCity(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftAutocomplete<CityListDTO>>(0);
        builder.AddComponentParameter(1, "Label", "City");
        builder.AddComponentParameter(2, "EntitySet", "IdentityCity");
        builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
        builder.AddComponentParameter(4, "For", (Expression<Func<ShiftEntitySelectDTO>>)(() => TheItem.City));
        builder.AddComponentParameter(5, "Value", TheItem.City);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, value => TheItem.City = value));
        builder.CloseComponent();
    }

    private static void RenderItem(RenderTreeBuilder builder, int sequence, int lg, int md, int sm, int xs, RenderFragment content)
    {
        // Opening a region per item gives each MudItem its own sequence scope. That lets the inner
        // sequences 0 to 5 repeat across items without colliding in Blazor's diff, while the outer
        // sequence tells the items apart.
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
    /// The factory returns a fragment instead of rendering directly, so RenderItem can nest it
    /// inside a MudItem. Label, value and callback are captured when the factory is called.
    /// </summary>
    private RenderFragment TextField(string label, Expression<Func<string>> field, string value, System.Action<string> valueChanged, int? lines = null) => builder =>
    {
        builder.OpenComponent<MudTextFieldExtended<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        // Lines is only added when a count is given. Sequence 3 stays fixed whether or not 2 is
        // emitted, which keeps the diff stable.
        if (lines.HasValue)
            builder.AddComponentParameter(2, "Lines", lines.Value);
        // The For expression tells the field which model property it binds to, and the form's
        // validation uses that property.
        builder.AddComponentParameter(3, "For", field);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.CloseComponent();
    };

    private RenderFragment EnumSelect<TEnum>(string label, Expression<Func<TEnum>> field, TEnum value, System.Action<TEnum> valueChanged, RenderFragment items) => builder =>
    {
        builder.OpenComponent<MudSelectExtended<TEnum>>(0);
        // Validation messages are held back until the user has changed the selection.
        builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
        builder.AddComponentParameter(2, "Label", label);
        builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(4, "For", field);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, valueChanged));
        // The option items are supplied by the caller, either through EnumItems or a custom list
        // component.
        builder.AddAttribute(7, "ChildContent", items);
        builder.CloseComponent();
    };

    /// <summary>
    /// The struct and Enum constraint allows the generic Enum.GetValues&lt;TEnum&gt;(), which
    /// returns every defined member. The caller's text function turns each member into its visible
    /// label.
    /// </summary>
    private static RenderFragment EnumItems<TEnum>(Func<TEnum, string> text) where TEnum : struct, Enum => builder =>
    {
        foreach (var item in Enum.GetValues<TEnum>())
        {
            // Every item reuses sequence 0 because they are produced by one loop; Blazor matches
            // them to earlier output by position.
            builder.OpenComponent<MudSelectItem<TEnum>>(0);
            builder.AddComponentParameter(1, "Value", item);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text(item))));
            builder.CloseComponent();
        }
    };

    private void FilterByBranchCompany(ODataFilter filter)
    {
        filter.Field = "CompanyId";
        // Value is the selected branch's CompanyId, found by casting the branch's Data to
        // CompanyBranchListDTO. It is null when no branch is selected or when Data is not that
        // type.
        filter.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
    }
}
