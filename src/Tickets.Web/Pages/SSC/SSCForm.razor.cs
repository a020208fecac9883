/*
 * Builds an authorized, routed Blazor edit page for an SSC ticket entirely in C# render-tree code
 * rather than Razor markup. Control flows down a chain of render fragments: BuildRenderTree wraps
 * everything in a ShiftEntityForm, which hosts TicketTabs, whose ticket-info slot holds a MudGrid
 * filled by BuildGridContent. All inputs read from and write back to the shared TheItem DTO
 * through setter lambdas, and each change re-renders the page. Small helpers (AddItem,
 * AddTextField, AddInput, AddCheckBox and the cell builders) keep the sequence numbers of each
 * control in fixed, non-overlapping ranges so that Blazor's diff can match frames between renders.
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
using ShiftSoftware.ShiftIdentity.Core.DTOs.Brand;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Shared;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.SSC;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.SSC
{
    /// <summary>
    /// Page reachable at /SSCForm/{Key} only for authenticated users; the Key route segment feeds
    /// the Key passed to the entity form, and TheItem is the DTO that every field below edits.
    /// </summary>
    [Authorize]
    [Route("/SSCForm/{Key}")]
    public class SSCForm : ShiftForm<SSCForm, SSCDTO>
    {
        [Inject]
        MessageService Message { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }

        /// <summary>
        /// Hands Mode, TheItem and Key to ShiftEntityForm together with matching *Changed
        /// callbacks, so the form and this page stay in two-way sync; all the field UI is supplied
        /// as the form's ChildContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftEntityForm<SSCDTO>>(0);
            builder.AddComponentParameter(1, "Action", "SSC");
            builder.AddComponentParameter(2, "Title", "SSC");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.SSC);
            builder.AddComponentParameter(4, "Mode", Mode);
            // Each callback is created with this page as receiver, so when the form raises it the
            // new value is stored here and the page re-renders with it.
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, x => Mode = x));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<SSCDTO>(this, x => TheItem = x));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, x => Key = x));
            // The cast turns the method group into a RenderFragment; the form renders it wherever
            // it places its child content.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
        }

        /// <summary>
        /// Nests the ticket tab set inside the form, pointing its event list at the SSCEvent entity
        /// set and passing the same TheItem; the editable fields go in through the TicketInfo slot.
        /// </summary>
        private void BuildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TicketTabs<SSCEventListDTO>>(0);
            builder.AddComponentParameter(1, "EventEntitySet", "SSCEvent");
            builder.AddComponentParameter(2, "TheItem", TheItem);
            builder.AddComponentParameter(3, "TicketTypeName", TicketTypes.SSC);
            builder.AddComponentParameter(4, "Action", SolsaTo.ActionTrees.Tickets.SSC);
            // Only the TicketInfo fragment is supplied here; the other tab contents come from
            // TicketTabs itself.
            builder.AddAttribute(5, "TicketInfo", (RenderFragment)BuildTicketInfo);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the grid content in a MudGrid so each AddItem call below becomes a responsive grid
        /// cell.
        /// </summary>
        private void BuildTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the fields as grid items in display order; the sequence argument of each
        /// AddItem (0 to 14) gives every sibling item a distinct, increasing number, and the
        /// conditional email preview keeps its own number 14 so it can appear or vanish without
        /// shifting the others.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            // Brand is given only an lg width of 12 and no md, sm or xs values, so AddItem emits
            // no smaller breakpoints for it.
            AddItem(builder, 0, 12, null, null, null, content =>
            {
                content.OpenComponent<ShiftAutocomplete<BrandListDTO>>(0);
                AddAutocompleteParameters(content, "Brand", "IdentityBrand", () => TheItem.Brand, TheItem.Brand, x => TheItem.Brand = x);
                content.CloseComponent();
            });

            // The four numbers are lg, md, sm and xs column spans out of 12; for example 3, 3, 6,
            // 12 puts four fields per row on large and medium screens, two on small, and one on
            // extra-small.
            AddItem(builder, 1, 3, 3, 6, 12, content => AddTextField(content, "VIN", () => TheItem.VIN, TheItem.VIN, x => TheItem.VIN = x));

            AddItem(builder, 2, 3, 3, 6, 12, content => AddTextField(content, "Full Name", () => TheItem.Name, TheItem.Name, x => TheItem.Name = x));

            AddItem(builder, 3, 3, 3, 6, 12, content => AddTextField(content, "Phone", () => TheItem.Phone, TheItem.Phone, x => TheItem.Phone = x));

            AddItem(builder, 4, 3, 3, 6, 12, content => AddTextField(content, "Email", () => TheItem.Email, TheItem.Email, x => TheItem.Email = x));

            // Address and Language take 4 columns from md up while the neighbouring fields take 3,
            // so their row is wider than the first row of text fields.
            AddItem(builder, 5, 3, 4, 6, 12, content => AddTextField(content, "Address", () => TheItem.Address, TheItem.Address, x => TheItem.Address = x));

            AddItem(builder, 6, 3, 4, 6, 12, content =>
            {
                content.OpenComponent<MudSelectExtended<Languages>>(0);
                AddSelectParameters(content, "Language", () => TheItem.Language, TheItem.Language, x => TheItem.Language = x);
                // ChildContent is added at 7 because AddSelectParameters already used numbers 1 to
                // 6; the options are every value of the Languages enum.
                content.AddAttribute(7, "ChildContent", (RenderFragment)AddEnumItems<Languages>);
                content.CloseComponent();
            });

            AddItem(builder, 7, 3, 3, 6, 12, content =>
            {
                content.OpenComponent<ShiftAutocomplete<CityListDTO>>(0);
                AddAutocompleteParameters(content, "City", "IdentityCity", () => TheItem.City, TheItem.City, x => TheItem.City = x);
                content.CloseComponent();
            });

            AddItem(builder, 8, 3, 3, 6, 12, content =>
            {
                content.OpenComponent<ShiftAutocomplete<CompanyBranchListDTO>>(0);
                AddAutocompleteParameters(content, "Branch", "IdentityCompanyBranch", () => TheItem.CompanyBranch, TheItem.CompanyBranch, x => TheItem.CompanyBranch = x);
                content.CloseComponent();
            });

            // The team lookup depends on the branch: it stays disabled until a branch is chosen
            // and is then narrowed to that branch's company.
            AddItem(builder, 9, 4, 4, 6, 12, content =>
            {
                content.OpenComponent<ShiftAutocomplete<TeamListDTO>>(0);
                AddAutocompleteParameters(content, "Team", "IdentityTeam", () => TheItem.Team, TheItem.Team, x => TheItem.Team = x);
                // Evaluated on every render; picking a branch calls its setter through a callback
                // tied to this page, which re-renders and turns this flag false.
                content.AddComponentParameter(7, "Disabled", TheItem.CompanyBranch == null);
                // Numbers 7 and 8 follow the six used by AddAutocompleteParameters; the filter
                // delegate adds ApplyCompanyFilter, which reads TheItem.CompanyBranch when the
                // filter is built.
                content.AddComponentParameter(8, "Filter", new Action<ODataFilterGenerator>(x => x.Add(ApplyCompanyFilter)));
                content.CloseComponent();
            });

            AddItem(builder, 10, 4, 4, 6, 12, content =>
            {
                content.OpenComponent<MudSelectExtended<TicketSources>>(0);
                AddSelectParameters(content, "Source", () => TheItem.TicketSource, TheItem.TicketSource, x => TheItem.TicketSource = x);
                content.AddAttribute(7, "ChildContent", (RenderFragment)AddEnumItems<TicketSources>);
                content.CloseComponent();
            });

            AddItem(builder, 11, 4, 4, 6, 12, content =>
            {
                content.OpenComponent<MudSelectExtended<TicketPriority>>(0);
                AddSelectParameters(content, "Priority", () => TheItem.TicketPriority, TheItem.TicketPriority, x => TheItem.TicketPriority = x);
                // Priority does not list enum values like Language and Source; its options come
                // from the TicketPrioritySelectItemList component instead.
                content.AddAttribute(7, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<TicketPrioritySelectItemList>(0);
                    items.CloseComponent();
                }));
                content.CloseComponent();
            });

            // Raw line break between the ticket fields and the SSC table, placed as a sibling of
            // the grid items with its own number.
            builder.AddMarkupContent(12, "<br>");

            AddItem(builder, 13, 12, 12, 12, 12, BuildSscTable);

            // The confirmation-email preview only appears for tickets whose source is Website; it
            // appears or disappears as soon as the Source select changes, because that change
            // re-renders the page.
            if (TheItem.TicketSource == TicketSources.Website)
            {
                AddItem(builder, 14, 12, 12, 12, 12, BuildConfirmationEmailPreview);
            }
        }

        /// <summary>
        /// Dense, striped table whose style lets it scroll sideways when its seven columns overflow
        /// the width.
        /// </summary>
        private void BuildSscTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddComponentParameter(1, "Style", "overflow-x: auto; width:100%");
            builder.AddComponentParameter(2, "Dense", true);
            builder.AddComponentParameter(3, "Striped", true);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildSscRows);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a fixed header and six body rows, one per SSC slot on the DTO (First to Sixth),
        /// each with the same seven cells in the same order as the header.
        /// </summary>
        private void BuildSscRows(RenderTreeBuilder builder)
        {
            // The header text must stay aligned with the seven cells each row emits below: three
            // input cells, three part cells and one repaired cell.
            builder.AddMarkupContent(0, "<thead><tr><th>SSC Code</th><th>Description</th><th>OP Code</th><th>Part 1 & Availability</th><th>Part 2 & Availability</th><th>Part 3 & Availability</th><th>Repaired</th></tr></thead>");
            builder.OpenElement(1, "tbody");

            // Rows use sequence numbers 2 to 7 under tbody and cells use 0 to 6 inside each row,
            // so numbering restarts per row but stays increasing among siblings.
            builder.OpenElement(2, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.FirstSCC_Code, x => TheItem.FirstSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.FirstSCC_Description, x => TheItem.FirstSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.FirstSCC_OpCode, x => TheItem.FirstSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.FirstSCC_Part1, x => TheItem.FirstSCC_Part1 = x, TheItem.FirstSCC_Part1Available, x => TheItem.FirstSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.FirstSCC_Part2, x => TheItem.FirstSCC_Part2 = x, TheItem.FirstSCC_Part2Available, x => TheItem.FirstSCC_Part2Available = x, true);
            // Part 3 passes false for dense, so its availability checkbox gets no Dense parameter,
            // while parts 1 and 2 and the Repaired box are dense.
            AddPartCell(builder, 5, "Part 3", TheItem.FirstSCC_Part3, x => TheItem.FirstSCC_Part3 = x, TheItem.FirstSCC_Part3Available, x => TheItem.FirstSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.FirstSCC_Repaired, x => TheItem.FirstSCC_Repaired = x);
            builder.CloseElement();

            // The remaining rows repeat the first row's layout exactly, each bound to its own set
            // of SecondSCC_ to SixthSCC_ properties.
            builder.OpenElement(3, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.SecondSCC_Code, x => TheItem.SecondSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.SecondSCC_Description, x => TheItem.SecondSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.SecondSCC_OpCode, x => TheItem.SecondSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.SecondSCC_Part1, x => TheItem.SecondSCC_Part1 = x, TheItem.SecondSCC_Part1Available, x => TheItem.SecondSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.SecondSCC_Part2, x => TheItem.SecondSCC_Part2 = x, TheItem.SecondSCC_Part2Available, x => TheItem.SecondSCC_Part2Available = x, true);
            AddPartCell(builder, 5, "Part 3", TheItem.SecondSCC_Part3, x => TheItem.SecondSCC_Part3 = x, TheItem.SecondSCC_Part3Available, x => TheItem.SecondSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.SecondSCC_Repaired, x => TheItem.SecondSCC_Repaired = x);
            builder.CloseElement();

            builder.OpenElement(4, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.ThirdSCC_Code, x => TheItem.ThirdSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.ThirdSCC_Description, x => TheItem.ThirdSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.ThirdSCC_OpCode, x => TheItem.ThirdSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.ThirdSCC_Part1, x => TheItem.ThirdSCC_Part1 = x, TheItem.ThirdSCC_Part1Available, x => TheItem.ThirdSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.ThirdSCC_Part2, x => TheItem.ThirdSCC_Part2 = x, TheItem.ThirdSCC_Part2Available, x => TheItem.ThirdSCC_Part2Available = x, true);
            AddPartCell(builder, 5, "Part 3", TheItem.ThirdSCC_Part3, x => TheItem.ThirdSCC_Part3 = x, TheItem.ThirdSCC_Part3Available, x => TheItem.ThirdSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.ThirdSCC_Repaired, x => TheItem.ThirdSCC_Repaired = x);
            builder.CloseElement();

            builder.OpenElement(5, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.FourthSCC_Code, x => TheItem.FourthSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.FourthSCC_Description, x => TheItem.FourthSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.FourthSCC_OpCode, x => TheItem.FourthSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.FourthSCC_Part1, x => TheItem.FourthSCC_Part1 = x, TheItem.FourthSCC_Part1Available, x => TheItem.FourthSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.FourthSCC_Part2, x => TheItem.FourthSCC_Part2 = x, TheItem.FourthSCC_Part2Available, x => TheItem.FourthSCC_Part2Available = x, true);
            AddPartCell(builder, 5, "Part 3", TheItem.FourthSCC_Part3, x => TheItem.FourthSCC_Part3 = x, TheItem.FourthSCC_Part3Available, x => TheItem.FourthSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.FourthSCC_Repaired, x => TheItem.FourthSCC_Repaired = x);
            builder.CloseElement();

            builder.OpenElement(6, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.FifthSCC_Code, x => TheItem.FifthSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.FifthSCC_Description, x => TheItem.FifthSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.FifthSCC_OpCode, x => TheItem.FifthSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.FifthSCC_Part1, x => TheItem.FifthSCC_Part1 = x, TheItem.FifthSCC_Part1Available, x => TheItem.FifthSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.FifthSCC_Part2, x => TheItem.FifthSCC_Part2 = x, TheItem.FifthSCC_Part2Available, x => TheItem.FifthSCC_Part2Available = x, true);
            AddPartCell(builder, 5, "Part 3", TheItem.FifthSCC_Part3, x => TheItem.FifthSCC_Part3 = x, TheItem.FifthSCC_Part3Available, x => TheItem.FifthSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.FifthSCC_Repaired, x => TheItem.FifthSCC_Repaired = x);
            builder.CloseElement();

            builder.OpenElement(7, "tr");
            AddInputCell(builder, 0, "SSC Code", TheItem.SixthSCC_Code, x => TheItem.SixthSCC_Code = x);
            AddInputCell(builder, 1, "Description", TheItem.SixthSCC_Description, x => TheItem.SixthSCC_Description = x);
            AddInputCell(builder, 2, "OP Code", TheItem.SixthSCC_OpCode, x => TheItem.SixthSCC_OpCode = x);
            AddPartCell(builder, 3, "Part 1", TheItem.SixthSCC_Part1, x => TheItem.SixthSCC_Part1 = x, TheItem.SixthSCC_Part1Available, x => TheItem.SixthSCC_Part1Available = x, true);
            AddPartCell(builder, 4, "Part 2", TheItem.SixthSCC_Part2, x => TheItem.SixthSCC_Part2 = x, TheItem.SixthSCC_Part2Available, x => TheItem.SixthSCC_Part2Available = x, true);
            AddPartCell(builder, 5, "Part 3", TheItem.SixthSCC_Part3, x => TheItem.SixthSCC_Part3 = x, TheItem.SixthSCC_Part3Available, x => TheItem.SixthSCC_Part3Available = x, false);
            AddRepairedCell(builder, 6, TheItem.SixthSCC_Repaired, x => TheItem.SixthSCC_Repaired = x);
            builder.CloseElement();

            // Closes the tbody opened before the first row; each row closes its own tr just after
            // its last cell.
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a raised panel with an info alert and below it the HTML email that
        /// GetSSCConfirmationEmail builds from the current ticket.
        /// </summary>
        private void BuildConfirmationEmailPreview(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 3);
            builder.AddComponentParameter(2, "Style", "padding: 25px; background-color: var(--mud-palette-table-striped);");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudAlert>(0);
                paper.AddComponentParameter(1, "Severity", Severity.Info);
                paper.AddAttribute(2, "ChildContent", (RenderFragment)(alert =>
                {
                    // Two markup fragments form one sentence; they are separate frames with
                    // numbers 0 and 1 inside the alert's content.
                    alert.AddMarkupContent(0, "<strong>Note:</strong> The user will receive the below email when this ticket is marked as ");
                    alert.AddMarkupContent(1, "<strong>Resolved</strong>.");
                }));
                paper.CloseComponent();

                paper.AddMarkupContent(3, "<br>");

                paper.OpenElement(4, "div");
                // Casting to MarkupString makes Blazor insert the returned text as raw HTML
                // instead of encoding it, so the email is shown as formatted; it is rebuilt on
                // every render and so follows edits to the ticket.
                paper.AddContent(5, (MarkupString)TheItem.GetSSCConfirmationEmail());
                paper.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps content in a MudItem; lg is always set, while md, sm and xs are only emitted when
        /// given, so a null leaves that breakpoint to MudItem's own handling.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int lg, int? md, int? sm, int? xs, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(1, "lg", lg);
            // Skipping a parameter leaves a gap in the numbers 1 to 5, which Blazor allows because
            // sequence numbers need only increase, not be consecutive.
            if (md.HasValue)
                builder.AddComponentParameter(2, "md", md.Value);
            if (sm.HasValue)
                builder.AddComponentParameter(3, "sm", sm.Value);
            if (xs.HasValue)
                builder.AddComponentParameter(4, "xs", xs.Value);
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a string text field: For carries the property expression for validation, Value
        /// the current text, and ValueChanged the setter, giving two-way binding on one DTO
        /// property.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, string label, Expression<Func<string>> field, string value, Action<string> setter)
        {
            builder.OpenComponent<MudTextFieldExtended<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "For", field);
            builder.AddComponentParameter(3, "Value", value);
            // The setter is a lambda that reads TheItem when it runs, so it writes to whatever
            // item the page holds at that moment, even if the form replaced it after this render.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sets only the parameters shared by every lookup (numbers 1 to 6); the caller opens and
        /// closes the autocomplete and may add more parameters from number 7 on.
        /// </summary>
        private void AddAutocompleteParameters(RenderTreeBuilder builder, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> field, ShiftEntitySelectDTO value, Action<ShiftEntitySelectDTO> setter)
        {
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "EntitySet", entitySet);
            // Every lookup here reads from the identity service, selected by the configuration key
            // ShiftIdentityApi, and differs only in its entity set.
            builder.AddComponentParameter(3, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, setter));
        }

        /// <summary>
        /// Generic counterpart of AddAutocompleteParameters for MudSelectExtended, using numbers 1
        /// to 6 so the caller's ChildContent at 7 stays after them.
        /// </summary>
        private void AddSelectParameters<T>(RenderTreeBuilder builder, string label, Expression<Func<T>> field, T value, Action<T> setter)
        {
            // Validation of the select runs only after the user has changed it.
            builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(4, "For", field);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<T>(this, setter));
        }

        /// <summary>
        /// Adds one MudSelectItem for each value of enum T, in the order Enum.GetValues returns
        /// them, reusing the same sequence number for each loop pass.
        /// </summary>
        private static void AddEnumItems<T>(RenderTreeBuilder builder) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues<T>())
            {
                builder.OpenComponent<MudSelectItem<T>>(0);
                builder.AddComponentParameter(1, "Value", value);
                // The visible option text comes from the value's Describe() extension, while the
                // bound value stays the enum itself.
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, value.Describe())));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Uses sequence to sequence + 3 for the input and its three parameters, so a caller that
        /// places another control after it must start at sequence + 4 or more.
        /// </summary>
        private void AddInput(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setter)
        {
            builder.OpenComponent<MudInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", label);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses numbers sequence to sequence + 3; Value and ValueChanged keep fixed offsets 2 and 3
        /// whether or not the dense offset 1 is emitted.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter, bool dense)
        {
            builder.OpenComponent<MudCheckBox<bool>>(sequence);
            // When dense is false the Dense parameter is not sent at all, so the checkbox keeps
            // its component default.
            if (dense)
                builder.AddComponentParameter(sequence + 1, "Dense", true);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
        }

        /// <summary>
        /// A table cell holding a single bound text input; numbering restarts at 0 inside the td.
        /// </summary>
        private void AddInputCell(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setter)
        {
            builder.OpenElement(sequence, "td");
            AddInput(builder, 0, label, value, setter);
            builder.CloseElement();
        }

        /// <summary>
        /// Puts a part-number input and its availability checkbox side by side in one flex div
        /// inside a table cell.
        /// </summary>
        private void AddPartCell(RenderTreeBuilder builder, int sequence, string label, string part, Action<string> partSetter, bool available, Action<bool> availableSetter, bool dense)
        {
            builder.OpenElement(sequence, "td");
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex;");
            AddInput(builder, 2, label, part, partSetter);
            // Starts at 6 because AddInput at 2 took numbers 2 to 5; for example the checkbox then
            // uses 6, optional 7, 8 and 9, so the two controls' ranges never overlap.
            AddCheckBox(builder, 6, available, availableSetter, dense);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// A table cell with only the dense Repaired checkbox bound to the given row's flag.
        /// </summary>
        private void AddRepairedCell(RenderTreeBuilder builder, int sequence, bool repaired, Action<bool> setter)
        {
            builder.OpenElement(sequence, "td");
            AddCheckBox(builder, 0, repaired, setter, true);
            builder.CloseElement();
        }

        /// <summary>
        /// Filter callback for the team lookup: it restricts teams to the company that owns the
        /// selected branch.
        /// </summary>
        void ApplyCompanyFilter(ODataFilter f)
        {
            f.Field= "CompanyId";
            // The branch's Data is cast to CompanyBranchListDTO; if no branch is chosen or Data is
            // another type, the value is null. For example, a branch whose Data has CompanyId 7
            // yields the filter CompanyId = 7.
            f.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
