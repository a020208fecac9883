/*
 * Builds the editing page for an external-leads ticket in C# render-tree code instead of markup.
 * BuildRenderTree wraps everything in a ShiftEntityForm and binds it two-way to the inherited
 * Mode, TheItem and Key. It passes BuildTabs in as the form's content. BuildTabs hands
 * BuildTicketInfo to TicketTabs as the ticket-info section. BuildTicketInfo lays out a grid of
 * fields through AddGridItem and TextField, and each field reads from and writes back into
 * TheItem.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using SolsaTo.Models.Enums;
using SolsaTo.ActionTrees;
using Tickets.Shared;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.ExternalLeads;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using Microsoft.AspNetCore.Authorization;
using Tickets.Web.Shared;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using MudBlazor;

namespace Tickets.Web.Pages.ExternalLeads;

[Route("/ExternalLeadsTicketForm/{Key}")]
[Authorize]
public class ExternalLeadsTicketForm : ShiftForm<ExternalLeadsTicketForm, ExternalLeadsDTO>
{
    [Inject]
    private ShiftSoftware.ShiftBlazor.Services.MessageService Message { get; set; } = default!;

    [Inject]
    private IConfiguration Configuration { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftEntityForm<ExternalLeadsDTO>>(0);
        builder.AddComponentParameter(1, "Action", "ExternalLeads");
        builder.AddComponentParameter(2, "Title", "External Leads Ticket");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.ExternalLeads);
        builder.AddComponentParameter(4, "Mode", Mode);
        // Each *Changed callback writes the child's new value back into this page's property, so
        // mode, item and key changes survive the next render; the callbacks are created with this
        // page as receiver.
        builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
        builder.AddComponentParameter(6, "Value", TheItem);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<ExternalLeadsDTO>(this, value => TheItem = value));
        builder.AddComponentParameter(8, "Key", Key);
        builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));
        // The method group is cast to RenderFragment so the tabs are rendered inside the form,
        // where TheItem has been bound.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildTabs);
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder tabs)
    {
        // TicketTabs is typed by the event list DTO, and EventEntitySet names the entity set those
        // events are fetched from.
        tabs.OpenComponent<TicketTabs<ExternalLeadsEventListDTO>>(11);
        tabs.AddComponentParameter(12, "EventEntitySet", "ExternalLeadsEvent");
        tabs.AddComponentParameter(13, "TheItem", TheItem);
        tabs.AddComponentParameter(14, "TicketTypeName", TicketTypes.ExternalLeads);
        tabs.AddComponentParameter(15, "Action", SolsaTo.ActionTrees.Tickets.ExternalLeads);
        tabs.AddAttribute(16, "TicketInfo", (RenderFragment)BuildTicketInfo);
        tabs.CloseComponent();
    }

    private void BuildTicketInfo(RenderTreeBuilder info)
    {
        info.OpenComponent<MudGrid>(17);
        // Sequence numbers 19, 31, 43, 55, 74 and 88 are spaced apart, but AddGridItem opens a
        // region for each item, so the numbers inside each item start again at 0 without clashing.
        info.AddAttribute(18, "ChildContent", (RenderFragment)(grid =>
        {
            // Each call passes an expression for validation, the current value and a setter; the
            // value is read afresh because this fragment runs again on every render.
            AddGridItem(grid, 19, 4, TextField("Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));

            AddGridItem(grid, 31, 4, TextField("Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));

            AddGridItem(grid, 43, 4, TextField("Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));

            // At the lg breakpoint the widths are 4+4+4 = 12 for the first row, then 3+3+4 = 10,
            // so the language, branch and campaign fields wrap onto a second row.
            AddGridItem(grid, 55, 3, select =>
            {
                select.OpenComponent<MudSelectExtended<Languages>>(0);
                select.AddComponentParameter(1, "OnlyValidateIfDirty", true);
                select.AddComponentParameter(2, "Label", "Language");
                select.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
                select.AddComponentParameter(4, "For", (Expression<Func<Languages>>)(() => TheItem.Language));
                select.AddComponentParameter(5, "Value", TheItem.Language);
                select.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<Languages>(this, value => TheItem.Language = value));
                select.AddAttribute(7, "ChildContent", (RenderFragment)(options =>
                {
                    // Every Languages member becomes one option, in declaration order. The options
                    // reuse sequence 0 because they are emitted inside a loop, and the label shown
                    // for each comes from Describe().
                    foreach (var language in Enum.GetValues<Languages>())
                    {
                        options.OpenComponent<MudSelectItem<Languages>>(0);
                        options.AddComponentParameter(1, "Value", language);
                        options.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, language.Describe())));
                        options.CloseComponent();
                    }
                }));
                select.CloseComponent();
            });

            AddGridItem(grid, 74, 3, branch =>
            {
                branch.OpenComponent<ShiftAutocomplete<CompanyBranchListDTO>>(0);
                branch.AddComponentParameter(1, "Label", "Branch");
                branch.AddComponentParameter(2, "EntitySet", "IdentityCompanyBranch");
                branch.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
                // The autocomplete lists CompanyBranchListDTO rows from IdentityCompanyBranch, but
                // the bound value and validation target are the ShiftEntitySelectDTO on TheItem.
                branch.AddComponentParameter(4, "For", (Expression<Func<ShiftEntitySelectDTO>>)(() => TheItem.CompanyBranch));
                branch.AddComponentParameter(5, "Value", TheItem.CompanyBranch);
                branch.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, value => TheItem.CompanyBranch = value));
                branch.CloseComponent();
            });

            AddGridItem(grid, 88, 4, TextField("Campaign", () => TheItem.Campaign, TheItem.Campaign, value => TheItem.Campaign = value));
        }));
        info.CloseComponent();
    }

    /// <summary>
    /// The caller sets only the lg width. Below that, md 4, sm 6 and xs 12 give three, two and one
    /// field per row respectively.
    /// </summary>
    private static void AddGridItem(RenderTreeBuilder grid, int sequence, int lg, RenderFragment content)
    {
        grid.OpenRegion(sequence);
        grid.OpenComponent<MudItem>(0);
        grid.AddComponentParameter(1, "lg", lg);
        grid.AddComponentParameter(2, "md", 4);
        grid.AddComponentParameter(3, "sm", 6);
        grid.AddComponentParameter(4, "xs", 12);
        grid.AddAttribute(5, "ChildContent", content);
        grid.CloseComponent();
        grid.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment that captures label, expression, value and setter at call time. The
    /// ValueChanged callback uses this page as receiver, the same as the other bindings.
    /// </summary>
    private RenderFragment TextField(string label, Expression<Func<string>> forField, string value, System.Action<string> valueChanged) => field =>
    {
        field.OpenComponent<MudTextFieldExtended<string>>(0);
        field.AddComponentParameter(1, "Label", label);
        field.AddComponentParameter(2, "For", forField);
        field.AddComponentParameter(3, "Value", value);
        field.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        field.CloseComponent();
    };
}
