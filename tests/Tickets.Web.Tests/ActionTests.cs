/*
 * Drives the Blazor app with bUnit against the test backend and checks the ticket actions end to
 * end. Each test posts items through Api, opens a page, selects rows, clicks buttons and fills
 * forms. It then reads the result both from the rendered markup and back from the API. Every
 * helper retries through WaitForAssertion after each render until the Wait timeout, because the
 * pages load and save asynchronously. Api, Post, Open, Field and Wait come from the PageTest base.
 */
using System.Net.Http.Json;
using System.Text.Json;
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Tickets.Shared.Enums;
using Tickets.Web.Pages.CSI;
using Tickets.Web.Shared;

namespace Tickets.Web.Tests;

public class ActionTests(Backend backend) : PageTest(backend)
{
    /// <summary>
    /// Reads a stored item back as raw JSON, so a test can check members the page does not show.
    /// </summary>
    async Task<JsonElement> Get(string set, string id) => await Api.GetFromJsonAsync<JsonElement>($"{set}/{id}");

    /// <summary>
    /// Returns the first result that find gives without throwing. If find keeps failing until Wait
    /// runs out, the assertion fails the test.
    /// </summary>
    static T Until<T>(IRenderedComponent<App> app, Func<T> find)
    {
        T found = default;
        app.WaitForAssertion(() => found = find(), Wait);
        return found;
    }

    /// <summary>
    /// First throws while no such row is rendered, and that throw is what makes Do and Until retry.
    /// </summary>
    static IElement Row(IRenderedComponent<App> app, string text) => app.FindAll("tr").First(x => x.TextContent.Contains(text));

    /// <summary>Finds an element and acts on it on the renderer's thread (so no render comes between), again after
    /// each render until that works.</summary>
    static void Do(IRenderedComponent<App> app, Func<IElement> find, Action<IElement> act) =>
        app.WaitForAssertion(() => app.InvokeAsync(() => act(find())).GetAwaiter().GetResult(), Wait);

    /// <summary>Clicks the enabled button whose text or title is <paramref name="name"/>.</summary>
    static void Click(IRenderedComponent<App> app, string name) => Do(app,
        () => app.FindAll("button:not([disabled])").First(x => x.TextContent.Trim() == name || x.GetAttribute("title") == name), x => x.Click());

    /// <summary>
    /// Ticks the row's checkbox and then clicks the list's action button, which acts on the
    /// selected tickets.
    /// </summary>
    static void SelectAndClick(IRenderedComponent<App> app, string text, string button)
    {
        Do(app, () => Row(app, text).QuerySelector("input[type=checkbox]"), x => x.Change(true));
        Click(app, button);
    }

    /// <summary>
    /// Looks only inside an open popover, so it also waits for the select or autocomplete list to
    /// open. It matches the item's trimmed text exactly.
    /// </summary>
    static void Pick(IRenderedComponent<App> app, string item) =>
        Do(app, () => app.FindAll(".mud-popover-open .mud-list-item").First(x => x.TextContent.Trim() == item), x => x.Click());

    static void Choose(IRenderedComponent<App> app, string label, string item)
    {
        // The select is opened with a mouse-down on the .mud-select element that encloses the
        // labelled field.
        Do(app, () => Field(app, label).Closest(".mud-select"), x => x.MouseDown());
        Pick(app, item);
    }

    /// <summary>Types <paramref name="text"/> in an autocomplete and picks <paramref name="item"/> of its search.</summary>
    static void Complete(IRenderedComponent<App> app, string label, string text, string item)
    {
        // Raising input starts the autocomplete's search, and Pick then waits for its results.
        Do(app, () => Field(app, label), x => x.Input(text));
        Pick(app, item);
    }

    static async Task PickDate<TForm>(IRenderedComponent<App> app, DateTime date) where TForm : class, Microsoft.AspNetCore.Components.IComponent
    {
        // Waits for the form to appear, then sets the date through the picker's GoToDate on the
        // renderer's thread instead of clicking through the calendar.
        var picker = Until(app, () => app.FindComponent<TForm>()).FindComponent<MudDatePicker>();
        await picker.InvokeAsync(() => picker.Instance.GoToDate(date));
    }

    [Fact]
    public async Task CSI_Update_Last_Called_sets_the_date_and_message_of_the_selected_tickets()
    {
        // Post answers the new item's ID, which is used below to find it again.
        var id = await Post("CSI", new { name = "Lina Called", phone = "0771" });
        var app = Open("/CSIList");

        SelectAndClick(app, "Lina Called", "Update Last Called");
        await PickDate<AssignLastCalledForm>(app, DateTime.Today.AddDays(-1));
        Do(app, () => Field(app, "Message"), x => x.Change("No answer"));
        Click(app, "Save");

        app.WaitForAssertion(() => Assert.Empty(app.FindComponents<AssignLastCalledForm>()), Wait);
        // The list endpoint answers an OData-style result, so $filter on ID narrows it to this
        // ticket, found under "value".
        var row = (await Api.GetFromJsonAsync<JsonElement>($"CSI?$filter=ID eq '{id}'")).GetProperty("value")[0];
        // The stored date comes back as a DateTimeOffset, so its local time is compared with a
        // local date.
        Assert.Equal(DateTime.Today.AddDays(-1), row.GetProperty("lastCalledDate").GetDateTimeOffset().LocalDateTime);
        Assert.Equal("No answer", row.GetProperty("lastCalledComment").GetString());
    }

    [Fact]
    public async Task Appointment_Confirmation_lists_from_today_on_and_confirms_the_selected_ones()
    {
        await Post("AppointmentConfirmation", new { name = "Appt Yesterday", phone = "1", appointmentDate = DateTimeOffset.Now.AddDays(-1) });
        await Post("AppointmentConfirmation", new { name = "Appt Tomorrow", phone = "2", appointmentDate = DateTimeOffset.Now.AddDays(1) });
        var app = Open("/AppointmentConfirmationList");

        // The list shows appointments only from today on, so the one dated tomorrow is listed and
        // the one dated yesterday is not.
        app.WaitForAssertion(() => { Assert.Contains("Appt Tomorrow", app.Markup); Assert.DoesNotContain("Appt Yesterday", app.Markup); }, Wait);
        SelectAndClick(app, "Appt Tomorrow", "Confirm");

        // Confirm moves the ticket to Confirmed, which its row then shows.
        app.WaitForAssertion(() => Assert.Contains("Confirmed", Row(app, "Appt Tomorrow").TextContent), Wait);
    }

    [Fact]
    public async Task Appointment_Confirmation_Reschedule_assigns_the_new_date()
    {
        var id = await Post("AppointmentConfirmation", new { name = "Appt Moved", phone = "3", appointmentDate = DateTimeOffset.Now.AddDays(1) });
        var app = Open("/AppointmentConfirmationList");

        SelectAndClick(app, "Appt Moved", "Reschedule");
        // The form states how many tickets were selected.
        Assert.Contains("1 Ticket Selected", Until(app, () => app.FindComponent<AssignDateForm>()).Markup);
        await PickDate<AssignDateForm>(app, DateTime.Today.AddDays(3));
        Click(app, "Assign");

        // For Appointment Confirmation, assigning a date also moves the ticket to Rescheduled and
        // stores the date as appointmentDate.
        app.WaitForAssertion(() => Assert.Contains("Rescheduled", Row(app, "Appt Moved").TextContent), Wait);
        Assert.Equal(DateTime.Today.AddDays(3), (await Get("AppointmentConfirmation", id)).GetProperty("appointmentDate").GetDateTimeOffset().LocalDateTime);
    }

    [Fact]
    public async Task Service_Reminder_Assign_Date_sets_the_requested_date()
    {
        var id = await Post("ServiceReminder", new { name = "Reminder Rana", phone = "4" });
        var app = Open("/ServiceReminderList");

        SelectAndClick(app, "Reminder Rana", "Assign Date");
        await PickDate<AssignDateForm>(app, DateTime.Today.AddDays(7));
        Click(app, "Assign");

        // The form closing is the sign that the assignment was saved.
        app.WaitForAssertion(() => Assert.Empty(app.FindComponents<AssignDateForm>()), Wait);
        // Service Reminder keeps its date as requestedDate.
        Assert.Equal(DateTime.Today.AddDays(7), (await Get("ServiceReminder", id)).GetProperty("requestedDate").GetDateTimeOffset().LocalDateTime);
    }

    [Fact]
    public async Task Service_Reminder_archive_lists_the_archived_reminders_and_opens_them()
    {
        await Post("ServiceReminder", new { name = "Live Layla", phone = "5" });
        await Post("ServiceReminderArchive", new { name = "Archived Ali", phone = "6", email = "ali@archive.test" });
        // The Archived route lists the archive set, so the live reminder must not appear.
        var app = Open("/ServiceReminderList/Archived");

        // The row's form link opens the archived item, whose e-mail then shows.
        Do(app, () => Row(app, "Archived Ali").QuerySelector("a.form-link"), x => x.Click());

        app.WaitForAssertion(() => Assert.Contains("ali@archive.test", app.Markup), Wait);
        Assert.DoesNotContain("Live Layla", app.Markup);
    }

    [Fact]
    public async Task External_Leads_Import_turns_the_rows_of_a_CSV_file_into_leads()
    {
        // The import starts as a header form: title, lead type, branch and team. It is saved, then
        // edited to attach the CSV and saved again.
        var app = Open("/ExternalLeadsTicketList");
        Click(app, "Import");
        Do(app, () => Field(app, "Title"), x => x.Change("Expo leads"));
        Choose(app, "Lead Type", "Exhibition");
        Complete(app, "Branch", "Basra", "Basra Workshop");
        Complete(app, "Team", "Parts", "Parts Desk");
        Click(app, "Save");
        Click(app, "Edit");

        // The CSV's header names match lead fields, and its one data row becomes the lead "Noor
        // Lead".
        Until(app, () => app.FindComponent<InputFile>()).UploadFiles(InputFileContent.CreateFromText(
            "Name,Phone,Email,Campaign,LeadDate\nNoor Lead,0790,noor@x.test,Spring Expo,2026-03-01\n", "leads.csv", null, "text/csv"));
        app.WaitForAssertion(() => Assert.Contains("leads.csv", app.Markup), Wait);
        Click(app, "Save");
        Click(app, "Close");

        // The new lead's row carries the CSV's campaign along with the Lead Type and Team chosen
        // in the import form.
        var row = Until(app, () => Row(app, "Noor Lead")).TextContent;
        Assert.Contains("Spring Expo", row);
        Assert.Contains("Exhibition", row);
        Assert.Contains("Parts Desk", row);
    }

    [Fact]
    public async Task VOC_attachments_are_uploaded_and_listed_in_its_e_mail_preview()
    {
        var id = await Post("VOC", new { name = "Voc Hana", phone = "7", message = "Scratched door" });
        var app = Open($"/VOCForm/{id}");

        // The form shows the VOC e-mail preview with the ticket's number and message.
        app.WaitForAssertion(() => Assert.Contains($"A new VOC ticket was created (No. {id})", app.Markup), Wait);
        Assert.Contains("Scratched door", app.Markup);
        Click(app, "Edit");
        // A small four-byte file named door.png is uploaded as an image.
        Until(app, () => app.FindComponent<InputFile>()).UploadFiles(InputFileContent.CreateFromBinary([137, 80, 78, 71], "door.png", null, "image/png"));
        // After the upload, the preview lists the attachment as a link.
        app.WaitForAssertion(() => Assert.Contains("Attachments:</p><ul><li><a href", app.Markup), Wait);
        Click(app, "Save");

        // The Edit button coming back shows that the form left edit mode after saving.
        app.WaitForAssertion(() => Assert.Contains(app.FindAll("button"), x => x.TextContent.Trim() == "Edit"), Wait);
        Assert.Equal("door.png", (await Get("VOC", id)).GetProperty("images")[0].GetProperty("name").GetString());
        Assert.Contains(app.FindAll("a"), x => x.TextContent == "door.png");
    }

    [Fact]
    public async Task SSC_table_edits_the_campaigns_and_the_preview_shows_their_repair()
    {
        var id = await Post("SSC", new { name = "Ssc Omar", phone = "8", ticketSource = (int)TicketSources.Website, firstSCC_Code = "SSC-A1", firstSCC_Description = "Airbag inflator" });
        var app = Open($"/SSCForm/{id}");

        app.WaitForAssertion(() => Assert.Contains("<td>SSC-A1</td><td>Airbag inflator</td><td>Not repaired</td>", app.Markup), Wait);
        Click(app, "Edit");
        // The last checkbox in the first campaign row is its Repaired box, and ticking it updates
        // the preview at once.
        Do(app, () => app.FindAll("tbody tr")[0].QuerySelectorAll("input[type=checkbox]").Last(), x => x.Change(true));
        app.WaitForAssertion(() => Assert.Contains("<td>SSC-A1</td><td>Airbag inflator</td><td>Repaired</td>", app.Markup), Wait);
        Click(app, "Save");

        app.WaitForAssertion(() => Assert.Contains(app.FindAll("button"), x => x.TextContent.Trim() == "Edit"), Wait);
        Assert.True((await Get("SSC", id)).GetProperty("firstSCC_Repaired").GetBoolean());
    }

    [Fact]
    public void Lost_AUIO_enables_the_survey_fields_of_the_chosen_reason()
    {
        var app = Open("/LostAUIOForm");
        // Before any reason is chosen, New Customer Name is enabled.
        app.WaitForAssertion(() => Assert.False(Field(app, "New Customer Name").HasAttribute("disabled")), Wait);

        // Choosing Quality Issue enables its category and disables the other reasons' fields.
        Choose(app, "Reason For Not Visiting", "Quality Issue");

        app.WaitForAssertion(() => Assert.False(Field(app, "Quality Issue Category").HasAttribute("disabled")), Wait);
        Assert.True(Field(app, "New Vehicle Type").HasAttribute("disabled"));
        Assert.True(Field(app, "New Customer Name").HasAttribute("disabled"));
        Assert.True(Field(app, "Current Location").HasAttribute("disabled"));
    }

    [Fact]
    public async Task Events_tab_lists_the_events_of_the_ticket()
    {
        var id = await Post("CSI", new { name = "Events Eman", phone = "9" });
        // The status change adds a second event after the creation event.
        await Api.PostAsJsonAsync("CSI/UpdateStatus", new { ids = new[] { id }, newStatus = (int)TicketStatuses.Resolved, ticketAction = (int)TicketActions.CallBack });
        var app = Open($"/CSIForm/{id}");

        Do(app, () => app.FindAll(".mud-tab").First(x => x.TextContent.Trim() == "Events"), x => x.Click());

        // Both events, created and status changed, are listed with the same user, Call Centre
        // Agent.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tr").Count(x => x.TextContent.Contains("Call Centre Agent"))), Wait);
        Assert.Contains(app.FindAll("tr"), x => x.TextContent.Contains("Status Changed") && x.TextContent.Contains("Resolved"));
    }
}
