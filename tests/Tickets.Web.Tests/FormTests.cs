using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace Tickets.Web.Tests;

public class FormTests(Backend backend) : PageTest(backend)
{
    /// <summary>
    /// string.Format puts the posted ID in place of {0}; the archived reminder form takes the ID
    /// before /Archived and reads from its own set.
    /// </summary>
    [Theory]
    [InlineData("/CSIForm/{0}", "CSI")]
    [InlineData("/LostAUIOForm/{0}", "LostAUIO")]
    [InlineData("/TestDriveForm/{0}", "TestDrive")]
    [InlineData("/ServiceBookingForm/{0}", "ServiceBooking")]
    [InlineData("/SSCForm/{0}", "SSC")]
    [InlineData("/VehicleQuotationForm/{0}", "VehicleQuotation")]
    [InlineData("/VehicleEvaluationForm/{0}", "VehicleEvaluation")]
    [InlineData("/VOCForm/{0}", "VOC")]
    [InlineData("/ExternalLeadsTicketForm/{0}", "ExternalLeads")]
    [InlineData("/AppointmentConfirmationForm/{0}", "AppointmentConfirmation")]
    [InlineData("/ServiceReminderForm/{0}", "ServiceReminder")]
    [InlineData("/ServiceReminderForm/{0}/Archived", "ServiceReminderArchive")]
    [InlineData("/GeneralTicketForm/{0}", "GeneralTicket")]
    [InlineData("/AccountDeletionForm/{0}", "AccountDeletion")]
    public async Task A_form_opened_by_its_URL_shows_the_ticket_read_only(string url, string set)
    {
        var id = await Post(set, new { name = "Viewed " + set, phone = "0750111" });

        var app = Open(string.Format(url, id));

        app.WaitForAssertion(() => Assert.Contains("0750111", app.Markup), Wait);
        Assert.Contains("Viewed " + set, app.Markup);
        Assert.DoesNotContain(app.FindAll("button"), x => x.TextContent.Trim() == "Save");
        // An input passes by its readonly or disabled attribute or by sitting inside a
        // .mud-readonly element; its OuterHtml is the failure message, so a failing input is shown
        // in the report.
        Assert.All(app.FindAll("form input:not([type=hidden]), form textarea"), x => Assert.True(x.HasAttribute("readonly") || x.HasAttribute("disabled") || x.Closest(".mud-readonly") != null, x.OuterHtml));
    }

    [Fact]
    public async Task Create_saves_the_new_ticket_with_its_picked_date_as_the_signed_in_user()
    {
        var app = Open("/CSIForm");
        // Field throws until the form has rendered its Phone input, and WaitForAssertion retries
        // it until then.
        app.WaitForAssertion(() => Field(app, "Phone"), Wait);

        Field(app, "Full Name").Change("New Customer");
        Field(app, "Phone").Change("0750222");
        Field(app, "Date").Click();
        // Picks day 15 of the month the picker opens on; the last assertion expects the current
        // month, so the picker must open on today's month.
        await Click(app, "15", "button.mud-day");
        app.WaitForAssertion(() => Assert.Equal("00:00", Field(app, "Time").GetAttribute("value")), Wait); // the picked day has reached the item
        await Click(app, "Save");

        app.WaitForAssertion(() => Assert.Contains(app.FindAll("button"), x => x.TextContent.Trim() == "Edit"), Wait);
        var row = (await Api.GetFromJsonAsync<JsonObject>("CSI?$filter=Phone eq '0750222'"))!["value"]![0]!;
        // The expected creator "1" is the same value PageTest's Api client sends as its bearer
        // token.
        Assert.Equal("1", (string)row["createdByUserID"]);
        var saved = await Api.GetFromJsonAsync<JsonObject>($"CSI/{row["id"]}");
        Assert.Equal("New Customer", (string)saved!["name"]);
        // csiDate is read as a DateTimeOffset and turned to local time, so day 15 at 00:00 local
        // compares equal to a local midnight whatever offset the API writes.
        Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15), saved["csiDate"]!.GetValue<DateTimeOffset>().LocalDateTime);
    }

    [Fact]
    public async Task Edit_saves_the_changes_and_Delete_removes_the_ticket()
    {
        var id = await Post("TestDrive", new { name = "Edited", phone = "0750444" });
        var app = Open($"/TestDriveForm/{id}");
        app.WaitForAssertion(() => Assert.Equal("0750444", Field(app, "Phone").GetAttribute("value")), Wait);

        await Click(app, "Edit");
        // Edit mode is confirmed by readonly leaving the Phone input before the new value is
        // typed.
        app.WaitForAssertion(() => Assert.False(Field(app, "Phone").HasAttribute("readonly")), Wait);
        Field(app, "Phone").Change("0750555");
        await Click(app, "Save");

        app.WaitForAssertion(() => Assert.Contains(app.FindAll("button"), x => x.TextContent.Trim() == "Edit"), Wait);
        var saved = await Api.GetFromJsonAsync<JsonObject>($"TestDrive/{id}");
        Assert.Equal("0750555", (string)saved!["phone"]);

        await Click(app, "Delete");
        // The first Delete opens a confirmation dialog; the second click is limited to the
        // dialog's buttons so the form's own Delete is not hit again.
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".mud-dialog button")), Wait);
        await Click(app, "Delete", ".mud-dialog button");
        // Deletion is checked by polling until the API answers 404 rather than by one request
        // straight after the click.
        await WaitUntil(async () => (await Api.GetAsync($"TestDrive/{id}")).StatusCode == HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Saving_without_a_required_field_shows_its_message_and_posts_nothing()
    {
        var app = Open("/LostAUIOForm");
        app.WaitForAssertion(() => Field(app, "Phone"), Wait);

        Field(app, "Phone").Change("0750666");
        await Click(app, "Save");

        // Only Phone is filled, so Name's validation message must appear inside the Full Name
        // field's input control.
        app.WaitForAssertion(() => Assert.Contains("'Name' must not be empty.", Field(app, "Full Name").Closest(".mud-input-control")!.TextContent), Wait);
        // $count=true makes the OData reply carry @odata.count; zero rows with this phone shows
        // the failed save posted nothing.
        Assert.Equal(0, (int)(await Api.GetFromJsonAsync<JsonObject>("LostAUIO?$count=true&$filter=Phone eq '0750666'"))!["@odata.count"]!);
    }

    [Fact]
    public async Task Team_offers_only_the_teams_of_the_chosen_branch_company()
    {
        var app = Open("/CSIForm");
        // With no branch chosen the Team field starts disabled.
        app.WaitForAssertion(() => Assert.True(Field(app, "Team").HasAttribute("disabled")), Wait);

        Field(app, "Branch").Input("baghdad w");
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".mud-popover-open .mud-list-item")), Wait);
        await Click(app, "Baghdad Workshop", ".mud-popover-open .mud-list-item");
        app.WaitForAssertion(() => Assert.False(Field(app, "Team").HasAttribute("disabled")), Wait);
        Field(app, "Team").Input("a");

        // Only these two teams, in this order, may be offered once the branch is chosen and "a" is
        // typed.
        app.WaitForAssertion(() => Assert.Equal(["Service Advisors", "Parts Desk"],
            app.FindAll(".mud-popover-open .mud-list-item").Select(x => x.TextContent.Trim())), Wait);
    }

    static async Task WaitUntil(Func<Task<bool>> condition)
    {
        // Up to 100 tries 100 ms apart; the condition is evaluated once more for the Assert, so a
        // success on that last call still passes.
        for (var i = 0; i < 100 && !await condition(); i++)
            await Task.Delay(100);
        Assert.True(await condition());
    }

    /// <summary>Clicks the first <paramref name="selector"/> whose text is <paramref name="text"/>, found and clicked in one render.</summary>
    static Task Click(IRenderedComponent<App> app, string text, string selector = "button") =>
        app.InvokeAsync(() => app.FindAll(selector).First(x => x.TextContent.Trim() == text).Click());
}
