/*
 * Renders an authorized page at /TestDriveList: a grid of test-drive records read from the
 * "TestDrive" entity set, with a toolbar status button and one column per field. Plain columns
 * bind straight to row properties. Enum columns draw each cell as a chip. Foreign columns turn
 * stored company, branch, team, city and user IDs into records from the identity service, whose
 * base URL comes from the "ShiftIdentity:BaseUrl" setting. The grid instance is captured into the
 * ShiftList property and handed to the toolbar button, which is how the button reaches the grid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using Tickets.Shared.DTOs.TestDrive;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using ShiftSoftware.TypeAuth.Core.Actions;
using SolsaTo.ActionTrees;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using Tickets.Shared.DTOs;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;

namespace Tickets.Web.Pages.TestDrive;

/// <summary>
/// The page can only be reached by an authenticated user, and the route must stay equal to the path
/// that links to this list.
/// </summary>
[Authorize]
[Route("/TestDriveList")]
public class TestDriveList : ComponentBase
{
    /// <summary>
    /// Filled by dependency injection before rendering. It is read once per foreign column on every
    /// render to get the identity base URL.
    /// </summary>
    [Inject] IConfiguration Configuration { get; set; }
    /// <summary>
    /// Set only through the reference capture at the end of BuildRenderTree. It stays null until
    /// the renderer has created the grid instance, and it is the grid object that
    /// UpdateStatusButton receives.
    /// </summary>
    public ShiftList<TestDriveListDTO> ShiftList { get; set; }

    /// <summary>
    /// Builds the tree by hand. Each integer is a sequence number that the renderer uses to match
    /// frames between renders, so the numbers must stay constant for a given frame. Changing them
    /// makes the renderer rebuild parts of the tree instead of updating them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Every parameter, template and the reference capture below belongs to this grid component
        // until the CloseComponent call at the end.
        __builder.OpenComponent<ShiftList<TestDriveListDTO>>(0);
        __builder.AddComponentParameter(1, "EntitySet", "TestDrive");
        __builder.AddComponentParameter(2, "Title", "Test Drive List");
        __builder.AddComponentParameter(3, "Dense", true);
        __builder.AddComponentParameter(4, "DisableActionColumn", true);
        // TestDriveForm is passed as a type, not an instance. The grid decides when to create it.
        __builder.AddComponentParameter(5, "ComponentType", typeof(TestDriveForm));
        __builder.AddComponentParameter(6, "ShowIDColumn", true);
        // Passes the TestDrive node of the action tree, so the grid is tied to the test-drive
        // action rather than a ticket-wide one.
        __builder.AddComponentParameter(7, "TypeAuthAction", SolsaTo.ActionTrees.Tickets.TestDrive);
        __builder.AddComponentParameter(8, "EnableExport", true);
        // Selection is turned on together with export. Both are plain flags with no callback wired
        // here.
        __builder.AddComponentParameter(8, "EnableSelection", true);
        // The toolbar fragment runs when the grid renders its toolbar, so it passes whatever
        // ShiftList holds at that moment.
        __builder.AddAttribute(9, "ToolbarStartTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<UpdateStatusButton<TestDriveListDTO>>(10);
            __builder2.AddComponentParameter(11, "ShiftList", ShiftList);
            __builder2.CloseComponent();
        }
        ));
        // Columns appear in the order they are opened here, so reordering these blocks reorders
        // the grid.
        __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // The CellTemplate replaces the plain text with a chip. Unlike the source and status
            // chips, it reads context.Item without a null check.
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, TicketPriority>>(13);
            __builder2.AddComponentParameter(14, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, TicketPriority>>)(x => x.TicketPriority));
            __builder2.AddComponentParameter(15, "Title", "Priority");
            __builder2.AddComponentParameter(16, "CellTemplate", (RenderFragment<CellContext<TestDriveListDTO>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<TicketPriorityChip>(17);
                __builder3.AddComponentParameter(18, "Priority", context.Item.TicketPriority);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            // Adds literal whitespace text between column components. It only affects the markup
            // and adds no column.
            __builder2.AddMarkupContent(19, "\n        ");
            // long? lets rows with no lead sequence show an empty cell.
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, long?>>(20);
            __builder2.AddComponentParameter(21, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, long?>>)(x => x.LeadSequence));
            __builder2.AddComponentParameter(22, "Title", "Lead Sequence");
            __builder2.AddComponentParameter(23, "HeaderClass", "whitespace-nowrap");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(24, "\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, string>>(25);
            __builder2.AddComponentParameter(26, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.Name));
            __builder2.AddComponentParameter(27, "Title", "Name");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(28, "\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, string>>(29);
            __builder2.AddComponentParameter(30, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.Phone));
            __builder2.AddComponentParameter(31, "Title", "Phone");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(32, "\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, string>>(33);
            __builder2.AddComponentParameter(34, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.Vehicle));
            __builder2.AddComponentParameter(35, "Title", "Vehicle");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(36, "\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, string>>(37);
            __builder2.AddComponentParameter(38, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.CampaignName));
            __builder2.AddComponentParameter(39, "Title", "Campaign Name");
            __builder2.AddComponentParameter(40, "HeaderClass", "whitespace-nowrap");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(41, "\n\n        ");
            // The type arguments are the row type, the string ID type held on the row, and the
            // list DTO of the foreign entity. CompanyID is looked up in IdentityCompany, so the
            // cell shows the matching company record instead of the raw ID.
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, CompanyListDTO>>(42);
            __builder2.AddComponentParameter(43, "Title", "Company");
            __builder2.AddComponentParameter(44, "EntitySet", "IdentityCompany");
            // The same configuration key feeds all six foreign columns. If the key is missing,
            // GetValue returns null for each of them.
            __builder2.AddComponentParameter(45, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(46, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.CompanyID));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(47, "\n\n        ");
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, CompanyBranchListDTO>>(48);
            __builder2.AddComponentParameter(49, "Title", "Branch");
            __builder2.AddComponentParameter(50, "EntitySet", "IdentityCompanyBranch");
            __builder2.AddComponentParameter(51, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(52, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.CompanyBranchID));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(53, "\n\n        ");
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, TeamListDTO>>(54);
            __builder2.AddComponentParameter(55, "Title", "Team");
            __builder2.AddComponentParameter(56, "EntitySet", "IdentityTeam");
            __builder2.AddComponentParameter(57, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(58, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.TeamID));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(59, "\n\n        ");
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, CityListDTO>>(60);
            __builder2.AddComponentParameter(61, "Title", "City");
            __builder2.AddComponentParameter(62, "EntitySet", "IdentityCity");
            __builder2.AddComponentParameter(63, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(64, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.CityID));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(65, "\n\n        ");
            // "F" is the .NET full date/time pattern, so a value shows long date plus long time,
            // for example "Monday, June 1, 2020 1:45:30 PM" in en-US.
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, DateTime>>(66);
            __builder2.AddComponentParameter(67, "Format", "F");
            // Binds to the .DateTime member of TestDriveDate, so the column's value type is
            // DateTime, matching the generic argument.
            __builder2.AddComponentParameter(68, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, DateTime>>)(x => x.TestDriveDate.DateTime));
            __builder2.AddComponentParameter(69, "Title", "Test Drive Date");
            __builder2.AddComponentParameter(70, "HeaderClass", "whitespace-nowrap");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(71, "\n\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, TicketSources>>(72);
            __builder2.AddComponentParameter(73, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, TicketSources>>)(x => x.TicketSource));
            __builder2.AddComponentParameter(74, "Title", "Source");
            __builder2.AddComponentParameter(75, "CellTemplate", (RenderFragment<CellContext<TestDriveListDTO>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<TicketSourceChip>(76);
                // Item?. passes null to the chip when a cell context has no item, so the chip's
                // TicketSource parameter must accept null.
                __builder3.AddComponentParameter(77, "TicketSource", context.Item?.TicketSource);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(78, "\n\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, TicketStatuses>>(79);
            __builder2.AddComponentParameter(80, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, TicketStatuses>>)(x => x.TicketStatus));
            __builder2.AddComponentParameter(81, "Title", "Status");
            __builder2.AddComponentParameter(82, "CellTemplate", (RenderFragment<CellContext<TestDriveListDTO>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<TicketStatusChip>(83);
                // Same null-conditional pattern as the source chip, feeding the status enum into
                // TicketStatusChip.
                __builder3.AddComponentParameter(84, "TicketStatus", context.Item?.TicketStatus);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(85, "\n\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, DateTime>>(86);
            __builder2.AddComponentParameter(87, "Format", "F");
            __builder2.AddComponentParameter(88, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, DateTime>>)(x => x.CreateDate.DateTime));
            __builder2.AddComponentParameter(89, "Title", "Create Date");
            __builder2.AddComponentParameter(90, "HeaderClass", "whitespace-nowrap");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(91, "\n        ");
            __builder2.OpenComponent<PropertyColumn<TestDriveListDTO, DateTime>>(92);
            __builder2.AddComponentParameter(93, "Format", "F");
            __builder2.AddComponentParameter(94, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, DateTime>>)(x => x.LastSaveDate.DateTime));
            __builder2.AddComponentParameter(95, "Title", "Last Save Date");
            __builder2.AddComponentParameter(96, "HeaderClass", "whitespace-nowrap");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(97, "\n\n        ");
            // Both user columns resolve IDs against IdentityPublicUser. The first uses
            // CreatedByUserID and the second uses LastSavedByUserID.
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, PublicUserListDTO>>(98);
            __builder2.AddComponentParameter(99, "Title", "Creatd By");
            __builder2.AddComponentParameter(100, "HeaderClass", "whitespace-nowrap");
            // Filtering is switched off for this column and for Last Saved By. It stays on for
            // every other column, where Filterable is not set.
            __builder2.AddComponentParameter(101, "Filterable", false);
            __builder2.AddComponentParameter(102, "EntitySet", "IdentityPublicUser");
            __builder2.AddComponentParameter(103, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(104, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.CreatedByUserID));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(105, "\n\n        ");
            __builder2.OpenComponent<ForeignColumn<TestDriveListDTO, string, PublicUserListDTO>>(106);
            __builder2.AddComponentParameter(107, "Title", "Last Saved By");
            __builder2.AddComponentParameter(108, "HeaderClass", "whitespace-nowrap");
            __builder2.AddComponentParameter(109, "Filterable", false);
            __builder2.AddComponentParameter(110, "EntitySet", "IdentityPublicUser");
            __builder2.AddComponentParameter(111, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
            __builder2.AddComponentParameter(112, "Property", (System.Linq.Expressions.Expression<Func<TestDriveListDTO, string>>)(x => x.LastSavedByUserID));
            __builder2.CloseComponent();
        }
        ));
        // Stores the created grid in ShiftList. The capture must stay inside this component's
        // open/close pair so that it refers to the grid and not to a child.
        __builder.AddComponentReferenceCapture(113, value => ShiftList = (ShiftList<TestDriveListDTO>)value);
        // Closes the grid opened at the top. Every OpenComponent needs a matching CloseComponent,
        // or the render tree is malformed.
        __builder.CloseComponent();
    }
}
