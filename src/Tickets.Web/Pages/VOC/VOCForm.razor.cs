/*
 * Builds the ticket edit form in C# through RenderTreeBuilder instead of Razor markup.
 * BuildRenderTree wraps everything in a ShiftEntityForm that is two-way bound to Mode, TheItem and
 * Key. Its child content is a TicketTabs component, and that component's TicketInfo slot holds a
 * MudGrid of input fields. The private helpers each emit one field and read and write TheItem
 * directly, so TheItem must be non-null whenever RenderFields runs. Most fields become disabled
 * once IsClosed reports a Closed status, and a saved ticket also shows its email message rendered
 * as raw HTML.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Department;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Shared;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.VOC;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.VOC
{
    [Route("/VOCForm/{Key?}")]
    public class VOCForm : ShiftForm<VOCForm, VOCDTO>
    {
        /// <summary>
        /// Read only by GetVOCMessage when the email preview is rendered for a saved ticket.
        /// </summary>
        [Inject] private IConfiguration configuration { get; set; }

        /// <summary>
        /// The sequence numbers are constant literals so the diff can match frames across renders.
        /// Each Value/ValueChanged pair forms a two-way binding: the callback writes the new value
        /// back into this component's property, and because the callback is created with this as
        /// receiver, VOCForm re-renders afterwards.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShiftEntityForm<VOCDTO>>(0);
            builder.AddComponentParameter(1, "Action", "VOC");
            builder.AddComponentParameter(2, "Title", "VOC");
            builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.VOC.VOCAccess);
            builder.AddComponentParameter(4, "Mode", Mode);
            builder.AddComponentParameter(5, "ModeChanged", EventCallback.Factory.Create<FormModes>(this, value => Mode = value));
            builder.AddComponentParameter(6, "Value", TheItem);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<VOCDTO>(this, value => TheItem = value));
            builder.AddComponentParameter(8, "Key", Key);
            builder.AddComponentParameter(9, "KeyChanged", EventCallback.Factory.Create<object>(this, value => Key = value));
            // The method group is cast to RenderFragment because AddAttribute takes an object and
            // needs an explicit delegate type.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderTabs);
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes the current TheItem to the tabs and supplies the field grid through the
        /// TicketInfo fragment.
        /// </summary>
        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TicketTabs<VOCEventListDTO>>(0);
            builder.AddComponentParameter(1, "EventEntitySet", "VOCEvent");
            builder.AddComponentParameter(2, "TheItem", TheItem);
            builder.AddComponentParameter(3, "TicketTypeName", Tickets.Shared.ConstantsAndLookups.TicketTypes.VOC);
            builder.AddComponentParameter(4, "Action", SolsaTo.ActionTrees.VOC.VOCAccess);
            builder.AddAttribute(5, "TicketInfo", (RenderFragment)RenderTicketInfo);
            builder.CloseComponent();
        }

        /// <summary>
        /// The MudGrid wrapper is what lets the MudItem children from AddGridItem lay out on a
        /// 12-column grid.
        /// </summary>
        private void RenderTicketInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderFields);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each row gets its own outer sequence, 0 to 18, and AddGridItem opens a region around it
        /// so the inner helpers can restart at 0. The spans lg 3, md 4, sm 6, xs 12 on a 12-column
        /// grid give 4, 3, 2 or 1 field per row; for example, the sixteen fields from 0 to 15 fill
        /// four rows at lg. Each lambda passes an expression for validation, the current value, and
        /// a setter.
        /// </summary>
        private void RenderFields(RenderTreeBuilder builder)
        {
            AddGridItem(builder, 0, 3, 4, 6, 12, content => AddAutocomplete(content, typeof(ShiftAutocomplete<CompanyBranchListDTO>), "Assign To", "IdentityCompanyBranch", () => TheItem.CompanyBranch, TheItem.CompanyBranch, value => TheItem.CompanyBranch = value));

            // The select is disabled exactly when IsClosed returns true at render time.
            AddGridItem(builder, 1, 3, 4, 6, 12, content => AddSelect(content, "VOC Type", IsClosed(), () => TheItem.VOCType, TheItem.VOCType, value => TheItem.VOCType = value, EnumItems<VOCType>()));

            AddGridItem(builder, 2, 3, 4, 6, 12, content => AddSelect(content, "VOC Category", IsClosed(), () => TheItem.VOCCategory, TheItem.VOCCategory, value => TheItem.VOCCategory = value, EnumItems<VOCCategory>()));

            AddGridItem(builder, 3, 3, 4, 6, 12, content => AddSelect(content, "Source", IsClosed(), () => TheItem.TicketSource, TheItem.TicketSource, value => TheItem.TicketSource = value, EnumItems<TicketSources>()));

            AddGridItem(builder, 4, 3, 4, 6, 12, content => AddAutocomplete(content, typeof(ShiftAutocomplete<DepartmentListDTO>), "Department", "IdentityDepartment", () => TheItem.Department, TheItem.Department, value => TheItem.Department = value));

            AddGridItem(builder, 5, 3, 4, 6, 12, content => AddAutocomplete(content, typeof(ShiftAutocomplete<TeamListDTO>), "Team", "IdentityTeam", () => TheItem.Team, TheItem.Team, value => TheItem.Team = value));

            AddGridItem(builder, 6, 3, 4, 6, 12, content => AddTextField(content, "VIN", () => TheItem.VIN, TheItem.VIN, value => TheItem.VIN = value));

            AddGridItem(builder, 7, 3, 4, 6, 12, content => AddTextField(content, "Model", () => TheItem.Model, TheItem.Model, value => TheItem.Model = value));

            AddGridItem(builder, 8, 3, 4, 6, 12, content => AddTextField(content, "Model Year", () => TheItem.ModelYear, TheItem.ModelYear, value => TheItem.ModelYear = value));

            AddGridItem(builder, 9, 3, 4, 6, 12, content => AddTextField(content, "Full Name", () => TheItem.Name, TheItem.Name, value => TheItem.Name = value));

            AddGridItem(builder, 10, 3, 4, 6, 12, content => AddTextField(content, "Phone", () => TheItem.Phone, TheItem.Phone, value => TheItem.Phone = value));

            AddGridItem(builder, 11, 3, 4, 6, 12, content => AddTextField(content, "Email", () => TheItem.Email, TheItem.Email, value => TheItem.Email = value));

            AddGridItem(builder, 12, 3, 4, 6, 12, content => AddTextField(content, "Address", () => TheItem.Address, TheItem.Address, value => TheItem.Address = value));

            // Display only: no ValueChanged is wired and Disabled is fixed at true, so Duration
            // cannot be edited here.
            AddGridItem(builder, 13, 3, 4, 6, 12, content =>
            {
                content.OpenComponent<MudTextFieldExtended<int?>>(0);
                content.AddComponentParameter(1, "Label", "Duration");
                content.AddComponentParameter(2, "Disabled", true);
                content.AddComponentParameter(3, "Value", TheItem.Duration);
                content.CloseComponent();
            });

            // Passing true keeps Ticket Action disabled regardless of status.
            AddGridItem(builder, 14, 3, 4, 6, 12, content => AddSelect(content, "Ticket Action", true, () => TheItem.TicketAction, TheItem.TicketAction, value => TheItem.TicketAction = value, EnumItems<TicketActions>()));

            // Passing null leaves Disabled unset, so Priority keeps the select's default and is
            // not tied to IsClosed.
            AddGridItem(builder, 15, 3, 4, 6, 12, content => AddSelect(content, "Priority", null, () => TheItem.TicketPriority, TheItem.TicketPriority, value => TheItem.TicketPriority = value, RenderPriorityItems));

            // Full width on every breakpoint, and 5 makes it the only multi-line text field.
            AddGridItem(builder, 16, 12, 12, 12, 12, content => AddTextField(content, "Message", () => TheItem.Message, TheItem.Message, value => TheItem.Message = value, 5));

            // The For lambda is cast explicitly because the parameter is typed as object and a
            // lambda needs a target type to become an expression tree.
            AddGridItem(builder, 17, 12, 12, 12, 12, content =>
            {
                content.OpenComponent<FileUploader>(0);
                content.AddComponentParameter(1, "ShowThumbnail", true);
                content.AddComponentParameter(2, "Label", "Attachments");
                content.AddComponentParameter(3, "For", (Expression<Func<List<ShiftFileDTO>>>)(() => TheItem.Images));
                content.AddComponentParameter(4, "AcceptImages", true);
                content.AddComponentParameter(5, "AccountName", "your-storage-account");
                content.AddComponentParameter(6, "ContainerName", "used-cars-test");
                content.AddComponentParameter(7, "Values", TheItem.Images);
                content.AddComponentParameter(8, "ValuesChanged", EventCallback.Factory.Create<List<ShiftFileDTO>>(this, value => TheItem.Images = value));
                content.CloseComponent();
            });

            // A non-empty ID indicates a ticket that already exists, so the preview does not
            // appear while a new ticket is being created. As the last region with its own
            // sequence, adding or removing it does not disturb the frames before it.
            if (!string.IsNullOrEmpty(TheItem.ID))
            {
                AddGridItem(builder, 18, 12, 12, 12, 12, content =>
                {
                    content.OpenComponent<MudPaper>(0);
                    content.AddComponentParameter(1, "Elevation", 3);
                    content.AddComponentParameter(2, "Style", "padding: 25px; background-color: var(--mud-palette-table-striped);");
                    content.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudAlert>(0);
                        paper.AddComponentParameter(1, "Severity", Severity.Info);
                        paper.AddAttribute(2, "ChildContent", (RenderFragment)(alert =>
                        {
                            alert.AddMarkupContent(0, "<strong>Note:</strong> The user received the below email when this ticket was created.");
                        }));
                        paper.CloseComponent();
                        paper.AddMarkupContent(3, "<br>");
                        paper.OpenElement(4, "div");
                        // The MarkupString cast makes Blazor insert the returned text as HTML
                        // without encoding it.
                        paper.AddContent(5, (MarkupString)TheItem.GetVOCMessage(configuration));
                        paper.CloseElement();
                    }));
                    content.CloseComponent();
                });
            }
        }

        /// <summary>
        /// OpenRegion gives the child frames their own sequence scope, so every helper can number
        /// from 0 without colliding with siblings. The lg, md, sm and xs values are column spans
        /// out of 12 for each breakpoint.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int sequence, int lg, int md, int sm, int xs, RenderFragment childContent)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "lg", lg);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "sm", sm);
            builder.AddComponentParameter(4, "xs", xs);
            builder.AddAttribute(5, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses the non-generic OpenComponent because the component type arrives at runtime. Every
        /// caller passes a ShiftAutocomplete of an identity list DTO whose bound value is a
        /// ShiftEntitySelectDTO. All autocompletes share the same BaseUrlKey, and each one reads
        /// IsClosed when it renders.
        /// </summary>
        private void AddAutocomplete(RenderTreeBuilder builder, Type componentType, string label, string entitySet, Expression<Func<ShiftEntitySelectDTO>> @for, ShiftEntitySelectDTO value, Action<ShiftEntitySelectDTO> setValue)
        {
            builder.OpenComponent(0, componentType);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Disabled", IsClosed());
            builder.AddComponentParameter(3, "EntitySet", entitySet);
            builder.AddComponentParameter(4, "BaseUrlKey", "ShiftIdentityApi");
            builder.AddComponentParameter(5, "For", @for);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<ShiftEntitySelectDTO>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// When disabled is null, sequence 3 is skipped entirely. This is valid because sequence
        /// numbers only need to increase, not to be contiguous, and it leaves the component's own
        /// default in place.
        /// </summary>
        private void AddSelect<T>(RenderTreeBuilder builder, string label, bool? disabled, Expression<Func<T>> @for, T value, Action<T> setValue, RenderFragment items)
        {
            builder.OpenComponent<MudSelectExtended<T>>(0);
            // With this set, the select is validated only after the user has changed its value.
            builder.AddComponentParameter(1, "OnlyValidateIfDirty", true);
            builder.AddComponentParameter(2, "Label", label);
            if (disabled.HasValue)
            {
                builder.AddComponentParameter(3, "Disabled", disabled.Value);
            }
            builder.AddComponentParameter(4, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(5, "For", @for);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<T>(this, setValue));
            builder.AddAttribute(8, "ChildContent", items);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one MudSelectItem for every value Enum.GetValues returns, each labelled with the
        /// value's Describe result. Every iteration reuses sequences 0 to 2, which Blazor accepts
        /// inside a loop. Without keys, the items are matched by position when the list is diffed.
        /// </summary>
        private static RenderFragment EnumItems<TEnum>() where TEnum : struct, Enum => builder =>
        {
            foreach (var item in Enum.GetValues<TEnum>())
            {
                builder.OpenComponent<MudSelectItem<TEnum>>(0);
                builder.AddComponentParameter(1, "Value", item);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, item.Describe())));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Unlike the enum selects, the priority options come from a separate component with no
        /// parameters.
        /// </summary>
        private static void RenderPriorityItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TicketPrioritySelectItemList>(0);
            builder.CloseComponent();
        }

        /// <summary>
        /// Only Message passes lines; the others omit sequence 3, so the field keeps its default
        /// single-line layout.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, string label, Expression<Func<string>> @for, string value, Action<string> setValue, int? lines = null)
        {
            builder.OpenComponent<MudTextFieldExtended<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Disabled", IsClosed());
            if (lines.HasValue)
            {
                builder.AddComponentParameter(3, "Lines", lines.Value);
            }
            builder.AddComponentParameter(4, "For", @for);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns false when TheItem is null or its status is anything other than Closed. Because
        /// the check runs on every render, a status change disables or enables the fields on the
        /// next render.
        /// </summary>
        private bool IsClosed()
        {
            if (TheItem is not null && TheItem.TicketStatus == TicketStatuses.Closed)
            {
                return true;
            }

            return false;
        }
    }
}
