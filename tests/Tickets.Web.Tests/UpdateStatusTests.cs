/*
 * Tests the lists' Update Status action: choosing Resolved for two selected CSI tickets must
 * update both and record an event, and on the VOC list the button becomes disabled once a selected
 * ticket is already Serviced.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace Tickets.Web.Tests;

public class UpdateStatusTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public async Task Update_Status_sets_the_chosen_status_of_the_selected_tickets()
    {
        var ids = new[] { await PostTicket("CSI"), await PostTicket("CSI") };
        var app = Open("/CSIList");
        // Exactly two checkboxes means only the two posted tickets are shown, so indexes 0 and 1
        // are those tickets.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tbody input[type=checkbox]").Count), Wait);

        await app.InvokeAsync(() => app.FindAll("tbody input[type=checkbox]")[0].Change(true));
        await app.InvokeAsync(() => app.FindAll("tbody input[type=checkbox]")[1].Change(true));
        await app.InvokeAsync(() => app.FindAll("button").First(x => x.TextContent.Contains("Update Status")).Click());
        app.WaitForElement(".mud-dialog div.mud-input-control.mud-select", Wait);
        // The select opens on mouse-down rather than on click, which puts its items in the
        // popover.
        await app.InvokeAsync(() => app.Find(".mud-dialog div.mud-input-control.mud-select").MouseDown());
        await app.InvokeAsync(() => app.FindAll(".mud-popover .mud-list-item").First(x => x.TextContent.Trim() == "Resolved").Click());
        await app.InvokeAsync(() => app.FindAll(".mud-dialog button").First(x => x.TextContent.Contains("Update")).Click());

        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".mud-dialog")), Wait);
        var rows = await Api.GetFromJsonAsync<JsonElement>("CSI?$filter=TicketStatus eq 'Resolved'");
        // The Resolved filter must return exactly these two IDs, in the order they were posted.
        Assert.Equal(ids, rows.GetProperty("value").EnumerateArray().Select(x => x.GetProperty("id").GetString()));
        // The status change must leave exactly one event for the first ticket recording Resolved
        // as its new status.
        var events = await Api.GetFromJsonAsync<JsonElement>($"CSIEvent?$filter=TicketID eq '{ids[0]}' and NewStatus eq 'Resolved'");
        Assert.Equal(1, events.GetProperty("@odata.count").GetInt32());
    }

    [Fact]
    public async Task Update_Status_is_disabled_when_a_selected_VOC_ticket_is_serviced()
    {
        await PostTicket("VOC");
        var serviced = await PostTicket("VOC");
        // The second ticket is set to Serviced directly through the API, with the status sent as
        // its integer value.
        await Api.PostAsJsonAsync("VOC/UpdateStatus", new { ids = new[] { serviced }, newStatus = (int)Tickets.Shared.Enums.TicketStatuses.Serviced });
        var app = Open("/VOCList");
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tbody input[type=checkbox]").Count), Wait);
        bool Disabled() => app.FindAll("button").First(x => x.TextContent.Contains("Update Status")).HasAttribute("disabled");

        await app.InvokeAsync(() => app.FindAll("tbody input[type=checkbox]")[0].Change(true));
        Assert.False(Disabled());

        await app.InvokeAsync(() => app.FindAll("tbody input[type=checkbox]")[1].Change(true));
        // Adding the serviced ticket to the selection disables the button that the first ticket
        // alone left enabled.
        Assert.True(Disabled());
    }
}
