/*
 * Renders the side navigation by hand with a RenderTreeBuilder: one MudNavMenu whose content is an
 * optional "Tickets" caption followed by a MudNavLink for each entry in a fixed table of title,
 * route and icon. The caption appears only while isDrawerOpen is true; the links render either
 * way. Adding a page to the menu means adding a tuple to Links.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace Tickets.Web.Shared;

public class NavMenu : ComponentBase
{
    [Parameter] public bool isDrawerOpen { get; set; }

    /// <summary>
    /// Order here is the order on screen; each Href must be unique because it is also the render
    /// key.
    /// </summary>
    private static readonly (string Title, string Href, string Icon)[] Links =
    {
        ("CSI", "/CSIList", Icons.Material.Filled.Poll),
        ("Lost AUIO", "/LostAUIOList", Icons.Material.Filled.PersonSearch),
        ("Test Drive", "/TestDriveList", Icons.Material.Filled.DirectionsCar),
        ("Service Booking", "/ServiceBookingList", Icons.Material.Filled.CarRepair),
        ("SSC", "/SSCList", Icons.Material.Filled.Build),
        ("Vehicle Quotation", "/VehicleQuotationList", Icons.Material.Filled.RequestQuote),
        ("Vehicle Evaluation", "/VehicleEvaluationList", Icons.Material.Filled.Assessment),
        ("VOC", "/VOCList", Icons.Material.Filled.RecordVoiceOver),
        ("External Leads", "/ExternalLeadsTicketList", Icons.Material.Filled.GroupAdd),
        ("Appointment Confirmation", "/AppointmentConfirmationList", Icons.Material.Filled.EventAvailable),
        ("Service Reminder", "/ServiceReminderList", Icons.Material.Filled.NotificationsActive),
        ("Service Reminder Archive", "/ServiceReminderList/Archived", Icons.Material.Filled.Archive),
        ("Instant Service Test", "/instant-service-test", Icons.Material.Filled.QrCodeScanner),
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudNavMenu>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(menu =>
        {
            // Sequence numbers 2 to 6 belong to this branch and stay the same whether or not it
            // renders, so the diff can match regions.
            if (isDrawerOpen)
            {
                menu.OpenComponent<MudText>(2);
                menu.AddComponentParameter(3, "Typo", Typo.overline);
                menu.AddComponentParameter(4, "Class", "px-4");
                menu.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(6, "Tickets")));
                menu.CloseComponent();
            }

            foreach (var link in Links)
            {
                menu.OpenComponent<MudNavLink>(7);
                // Keying by Href lets Blazor keep each link's component when entries move, since
                // every loop pass reuses sequence numbers 7 to 12.
                menu.SetKey(link.Href);
                menu.AddComponentParameter(8, "Href", link.Href);
                // NavLinkMatch.All marks a link active only on an exact path, so
                // "/ServiceReminderList" is not highlighted on "/ServiceReminderList/Archived".
                menu.AddComponentParameter(9, "Match", NavLinkMatch.All);
                menu.AddComponentParameter(10, "Icon", link.Icon);
                menu.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, link.Title)));
                menu.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
