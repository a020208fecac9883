/*
 * Shows a routed, sign-in-only list of external leads from the "ExternalLeads" entity set, with
 * adding turned off, selection and export turned on, and ExternalLeadsTicketForm set as the list's
 * component type. Its toolbar holds a status-update button and an Import button. The columns show
 * lead fields, a status chip, the lead type's description, a team looked up in the identity
 * service, and a clickable file ID. The Import button and each file link both call
 * OpenImportModal, which uses the captured ShiftList to open ExternalLeadsImportForm in a tabbed
 * dialog. The Key is a file ID for an existing file, or null for a new import.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using ShiftSoftware.ShiftEntity.Model;
using Tickets.Web.Shared;
using Tickets.Shared.DTOs.ExternalLeads;
using ShiftSoftware.ShiftBlazor.Enums;
using Tickets.Shared.Enums;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
namespace Tickets.Web.Pages.ExternalLeads;

[Route("/ExternalLeadsTicketList")]
[Authorize]
public class ExternalLeadsTicketList : ComponentBase
{
    private const string ImportIcon = Icons.Material.Filled.AttachFile;

    /// <summary>
    /// Filled by the reference capture at the end of BuildRenderTree. It stays null until the list
    /// has rendered once.
    /// </summary>
    public ShiftSoftware.ShiftBlazor.Components.ShiftList<ExternalLeadsListDTO>? ShiftList { get; set; }

    [Inject]
    private IConfiguration? Configuration { get; set; }

    /// <summary>
    /// Sequence numbers are fixed constants so the renderer can match frames between renders. Each
    /// column is a separate component opened and closed in display order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftSoftware.ShiftBlazor.Components.ShiftList<ExternalLeadsListDTO>>(0);
        builder.AddComponentParameter(1, "EntitySet", "ExternalLeads");
        builder.AddComponentParameter(2, "Title", "External Leads");
        builder.AddComponentParameter(3, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.ExternalLeads);
        // With DisableAdd set, new leads come only through the Import dialog, not through the
        // list's own add action.
        builder.AddComponentParameter(4, "DisableAdd", true);
        builder.AddComponentParameter(5, "EnableSelection", true);
        builder.AddComponentParameter(6, "ComponentType", typeof(ExternalLeadsTicketForm));
        builder.AddComponentParameter(7, "Dense", true);
        builder.AddComponentParameter(8, "EnableExport", true);

        builder.AddAttribute(9, "ToolbarStartTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<UpdateStatusButton<ExternalLeadsListDTO>>(10);
            // The toolbar is rendered while the list itself is being built. On the very first
            // render this passes ShiftList as it stands before the capture assigns it.
            toolbar.AddComponentParameter(11, "ShiftList", ShiftList);
            toolbar.CloseComponent();

            toolbar.OpenComponent<MudButton>(13);
            toolbar.AddComponentParameter(14, "Color", Color.Primary);
            toolbar.AddComponentParameter(15, "Variant", Variant.Filled);
            toolbar.AddComponentParameter(16, "Class", "mr-5");
            toolbar.AddComponentParameter(17, "Size", Size.Small);
            // Passing null opens the import dialog with no Key, which is the case for starting a
            // new import instead of reopening a file.
            toolbar.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenImportModal(null)));
            toolbar.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudIcon>(20);
                content.AddComponentParameter(21, "Icon", ImportIcon);
                content.CloseComponent();
                // The markup string puts the word Import after the icon; the surrounding
                // whitespace is part of the rendered content.
                content.AddMarkupContent(22, "\n            Import\n        ");
            }));
            toolbar.CloseComponent();
        }));

        builder.AddAttribute(23, "ChildContent", (RenderFragment)(columns =>
        {
            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, long?>>(24);
            columns.AddComponentParameter(25, "Property", (Expression<Func<ExternalLeadsListDTO, long?>>)(x => x.LeadSequence));
            columns.AddComponentParameter(26, "Title", "Lead Sequence");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, long?>>(28);
            columns.AddComponentParameter(29, "Property", (Expression<Func<ExternalLeadsListDTO, long?>>)(x => x.ContactSequence));
            columns.AddComponentParameter(30, "Title", "Contact Sequence");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, string>>(32);
            columns.AddComponentParameter(33, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.LeadStatus));
            columns.AddComponentParameter(34, "Title", "Lead Status");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, string>>(36);
            columns.AddComponentParameter(37, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.Name));
            columns.AddComponentParameter(38, "Title", "Name");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, string>>(40);
            columns.AddComponentParameter(41, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.Phone));
            columns.AddComponentParameter(42, "Title", "Phone");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, string>>(44);
            columns.AddComponentParameter(45, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.Email));
            columns.AddComponentParameter(46, "Title", "Email");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, string>>(48);
            columns.AddComponentParameter(49, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.Campaign));
            columns.AddComponentParameter(50, "Title", "Campaign");
            columns.CloseComponent();

            // LeadDate is read through .DateTime, which drops the offset and keeps the clock time
            // as stored. "F" is the .NET full date and long time pattern in the current culture.
            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, DateTime>>(52);
            columns.AddComponentParameter(53, "Format", "F");
            columns.AddComponentParameter(54, "Property", (Expression<Func<ExternalLeadsListDTO, DateTime>>)(x => x.LeadDate.DateTime));
            columns.AddComponentParameter(55, "Title", "Date");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, TicketStatuses>>(57);
            columns.AddComponentParameter(58, "Property", (Expression<Func<ExternalLeadsListDTO, TicketStatuses>>)(x => x.TicketStatus));
            columns.AddComponentParameter(59, "Title", "Status");
            // The template replaces plain text with a TicketStatusChip. A null row item passes a
            // null status to the chip.
            columns.AddComponentParameter(60, "CellTemplate", (RenderFragment<CellContext<ExternalLeadsListDTO>>)(context => cell =>
            {
                cell.OpenComponent<TicketStatusChip>(61);
                cell.AddComponentParameter(62, "TicketStatus", context.Item?.TicketStatus);
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, ExternalLeadsTypes?>>(64);
            columns.AddComponentParameter(65, "Property", (Expression<Func<ExternalLeadsListDTO, ExternalLeadsTypes?>>)(x => x.ExternalLeadsFileLeadType));
            columns.AddComponentParameter(66, "Title", "Lead Type");
            columns.AddComponentParameter(67, "CellTemplate", (RenderFragment<CellContext<ExternalLeadsListDTO>>)(context => cell =>
            {
                // Shows the enum's Describe() text instead of its raw name. When the item or its
                // lead type is null, the null-conditional chain adds null and the cell is empty.
                cell.AddContent(68, context.Item?.ExternalLeadsFileLeadType?.Describe());
            }));
            columns.CloseComponent();

            // The team column takes ExternalLeadsFileTeamID and looks it up in the IdentityTeam
            // entity set. That set is served from the base URL read from the configuration key
            // "ShiftIdentity:BaseUrl".
            columns.OpenComponent<ShiftSoftware.ShiftBlazor.Components.ForeignColumn<ExternalLeadsListDTO, string, TeamListDTO>>(70);
            columns.AddComponentParameter(71, "Title", "Team");
            columns.AddComponentParameter(72, "EntitySet", "IdentityTeam");
            columns.AddComponentParameter(73, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            columns.AddComponentParameter(74, "Property", (Expression<Func<ExternalLeadsListDTO, string>>)(x => x.ExternalLeadsFileTeamID));
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ExternalLeadsListDTO, long>>(76);
            columns.AddComponentParameter(77, "Property", (Expression<Func<ExternalLeadsListDTO, long>>)(x => x.ExternalLeadsFileID));
            columns.AddComponentParameter(78, "Title", "File");
            // The file ID is rendered as a link, so clicking it reopens the import dialog for that
            // file.
            columns.AddComponentParameter(79, "CellTemplate", (RenderFragment<CellContext<ExternalLeadsListDTO>>)(context => cell =>
            {
                cell.OpenComponent<MudLink>(80);
                // The ID is read when the click happens, so each row's link passes its own
                // ExternalLeadsFileID.
                cell.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenImportModal(context.Item?.ExternalLeadsFileID)));
                cell.AddAttribute(82, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddContent(83, context.Item?.ExternalLeadsFileID);
                }));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));

        // The reference is assigned after the list renders. Click handlers run after that, so they
        // see a non-null ShiftList.
        builder.AddComponentReferenceCapture(84, value => ShiftList = (ShiftSoftware.ShiftBlazor.Components.ShiftList<ExternalLeadsListDTO>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The null-forgiving operator assumes the list has already rendered and been captured. The Key
    /// entry goes to the dialog as a string: an id of 42 becomes "42", and a null id gives a null
    /// value, which the dialog receives as a new import.
    /// </summary>
    private async Task OpenImportModal(long? id)
    {
        await ShiftList!.OpenDialog(typeof(ExternalLeadsImportForm), null, ModalOpenMode.TabsDialog, new Dictionary<string, string>()
        {
            {   "Key", id?.ToString() }
        });
    }
}
