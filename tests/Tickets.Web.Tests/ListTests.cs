using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Tickets.Web.Tests;

public class ListTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public async Task CSI_list_loads_its_tickets_with_the_foreign_names()
    {
        // companyBranch and team are posted as objects holding only the value "3"; the list must
        // show names looked up from these IDs.
        await Api.PostAsJsonAsync("CSI", new { name = "Karim", phone = "0770", companyBranch = new { value = "3" }, team = new { value = "3" } });

        var app = Open("/CSIList");

        app.WaitForAssertion(() => Assert.Contains("Baghdad Workshop", app.Markup), Wait);
        Assert.Contains("Karim", app.Markup);
        Assert.Contains("Service Advisors", app.Markup);
        Assert.Contains("Solsa Service Centres", app.Markup);
    }

    [Theory]
    [InlineData("/CSIList", "CSI")]
    [InlineData("/LostAUIOList", "LostAUIO")]
    [InlineData("/TestDriveList", "TestDrive")]
    [InlineData("/ServiceBookingList", "ServiceBooking")]
    [InlineData("/SSCList", "SSC")]
    [InlineData("/VehicleQuotationList", "VehicleQuotation")]
    [InlineData("/VehicleEvaluationList", "VehicleEvaluation")]
    [InlineData("/VOCList", "VOC")]
    [InlineData("/ExternalLeadsTicketList", "ExternalLeads")]
    [InlineData("/AppointmentConfirmationList", "AppointmentConfirmation")]
    [InlineData("/ServiceReminderList", "ServiceReminder")]
    [InlineData("/ServiceReminderList/Archived", "ServiceReminderArchive")]
    public async Task List_loads_its_tickets_from_the_backend(string url, string set)
    {
        var id = await PostTicket(set);

        var app = Open(url);

        // Matching a form link whose text equals the ID proves this very ticket shows, even with
        // other tickets the class's shared backend already holds.
        app.WaitForAssertion(() => Assert.Contains(app.FindAll("a.form-link"), x => x.TextContent == id), Wait);
    }

    [Fact]
    public async Task Service_reminder_archive_loads_after_the_active_list_and_back()
    {
        await PostTicket("ServiceReminder", "Active Reminder");
        await PostTicket("ServiceReminderArchive", "Archived Reminder");
        // Navigating through the NavigationManager switches the route within the same rendered
        // App, so the list must reload its data rather than keep the previous set.
        var navigation = Services.GetRequiredService<NavigationManager>();
        var app = Open("/ServiceReminderList");
        app.WaitForAssertion(() => Assert.Contains("Active Reminder", Cells(app, "Name")), Wait);

        await app.InvokeAsync(() => navigation.NavigateTo("/ServiceReminderList/Archived"));

        app.WaitForAssertion(() => Assert.Contains("Archived Reminder", Cells(app, "Name")), Wait);
        Assert.DoesNotContain("Active Reminder", Cells(app, "Name"));
        // The archived row's ID link opens its form in a dialog, which must show the archived
        // ticket's name.
        await app.InvokeAsync(() => app.FindAll("tbody tr").First(x => x.TextContent.Contains("Archived Reminder")).QuerySelector("a.form-link").Click());
        app.WaitForAssertion(() => Assert.Contains("Archived Reminder", app.Find(".mud-dialog").TextContent), Wait);

        await app.InvokeAsync(() => navigation.NavigateTo("/ServiceReminderList"));

        app.WaitForAssertion(() => Assert.DoesNotContain("Archived Reminder", Cells(app, "Name")), Wait);
        Assert.Contains("Active Reminder", Cells(app, "Name"));
    }

    [Fact]
    public async Task Appointment_confirmations_from_today_on_until_the_agent_removes_the_filter()
    {
        // Past Visit is three days back, so the default filter from today on hides it, while
        // PostTicket's date tomorrow keeps Next Visit in view.
        await Post("AppointmentConfirmation", new { name = "Past Visit", phone = "0770", appointmentDate = DateTimeOffset.Now.AddDays(-3) });
        await PostTicket("AppointmentConfirmation", "Next Visit");
        var app = Open("/AppointmentConfirmationList");
        app.WaitForAssertion(() =>
        {
            Assert.Contains("Next Visit", Cells(app, "Name"));
            Assert.DoesNotContain("Past Visit", Cells(app, "Name"));
            Assert.Empty(app.FindAll(".filters-panel")); // the page has added its filter and toggled the panel
        }, Wait);

        // The filtered button opens the panel, whose inputs hold the operator text and today's
        // date in the current culture's short form.
        await app.InvokeAsync(() => app.Find("button.filter-button.filtered").Click());
        var inputs = app.FindAll(".filters-panel input").Select(x => x.GetAttribute("value")).ToList();
        Assert.Contains("Appointment Date", app.Find(".filters-panel").TextContent);
        Assert.Contains("is on or after", inputs);
        Assert.Contains(DateTime.Today.ToShortDateString(), inputs);

        await app.InvokeAsync(() => app.Find(".filters-panel .remove-filter-button").Click());

        app.WaitForAssertion(() => Assert.Contains("Past Visit", Cells(app, "Name")), Wait);
    }
}

/// <summary>The grid's work, on the CSI list.</summary>
public class CSIListTests(Backend backend) : PageTest(backend)
{
    IRenderedComponent<App> OpenList()
    {
        var app = Open("/CSIList");
        // Waits for at least one ID link, so the grid has loaded before a test reads it.
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("tbody a.form-link")), Wait);
        return app;
    }

    /// <summary>
    /// Picks the column by the text of its sortable header; First throws if no column has that
    /// title.
    /// </summary>
    static AngleSharp.Dom.IElement Header(IRenderedComponent<App> app, string title) =>
        app.FindAll("th").First(x => x.QuerySelector(".sortable-column-header")?.TextContent == title);

    /// <summary>The number of rows of the list, read from the pager's "1-10 of N".</summary>
    static int Total(IRenderedComponent<App> app) =>
        int.Parse(app.FindAll(".mud-table-pagination-caption").Last().TextContent.Split(" of ")[1]);

    [Fact]
    public async Task Pages_by_PageSize_rows()
    {
        // Eleven tickets make more than one page of 10 even when the backend held none before.
        for (var i = 0; i < 11; i++)
            await PostTicket("CSI", "Paged");
        var app = OpenList();
        var first = Cells(app, "ID");
        var total = Total(app);
        Assert.Equal(10, first.Count);

        await app.InvokeAsync(() => app.Find("button[aria-label='Next page']").Click());

        // The second page is recognised by sharing no ID with the first.
        app.WaitForAssertion(() => Assert.Empty(Cells(app, "ID").Intersect(first)), Wait);
        // Page two holds total minus 10 rows, capped at 10: a total of 11 gives 1 row, a total of
        // 25 gives 10.
        Assert.Equal(Math.Min(10, total - 10), Cells(app, "ID").Count);
    }

    [Fact]
    public async Task Sorts_by_a_clicked_header()
    {
        await PostTicket("CSI", "Zora");
        await PostTicket("CSI", "Aaron");
        var app = OpenList();

        // One header click is expected to sort ascending, which puts "Aaron" first.
        await app.InvokeAsync(() => Header(app, "Name").QuerySelector(".sortable-column-header").Click());

        app.WaitForAssertion(() => Assert.Equal("Aaron", Cells(app, "Name")[0]), Wait);
    }

    [Fact]
    public async Task A_column_filter_narrows_the_rows()
    {
        await PostTicket("CSI", "Farah Filtered");
        await PostTicket("CSI", "Omar");
        var app = OpenList();

        // Opening the panel, typing and pressing Apply are separate dispatcher calls, with a wait
        // for the input in between.
        await app.InvokeAsync(() => Header(app, "Name").QuerySelector("button.filter-button").Click());
        app.WaitForElement(".filters-panel .filter-input input", Wait);
        await app.InvokeAsync(() => app.Find(".filters-panel .filter-input input").Input("Farah"));
        await app.InvokeAsync(() => app.FindAll(".filters-panel button").First(x => x.TextContent.Trim() == "Apply").Click());

        app.WaitForAssertion(() => Assert.Equal(["Farah Filtered"], Cells(app, "Name")), Wait);
    }

    [Fact]
    public async Task Export_holds_every_row_in_the_shown_order()
    {
        for (var i = 0; i < 11; i++)
            await PostTicket("CSI", $"Exported {i}");
        var app = OpenList();
        await app.InvokeAsync(() => Header(app, "Name").QuerySelector(".sortable-column-header").Click());
        // The export is read only once the shown names are in sorted order.
        app.WaitForAssertion(() => Assert.Equal(Cells(app, "Name").Order(), Cells(app, "Name")), Wait);

        // The export link holds the CSV in a data URI; after unescaping, everything past the first
        // comma is the file's text, split into trimmed, non-empty lines.
        var href = Uri.UnescapeDataString(app.Find("a[download]").GetAttribute("href"));
        var csv = href[(href.IndexOf(',') + 1)..].Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // The Name column's index comes from the header line; a plain comma split works because
        // the posted names hold no commas.
        var name = csv[0].Split(',').ToList().IndexOf("Name");
        var names = csv.Skip(1).Select(x => x.Split(',')[name]).ToList();

        Assert.StartsWith("data:text/csv", href);
        // The pager's total must equal the export's row count, so the export carries every row and
        // not only the shown page.
        Assert.Equal(Total(app), names.Count);
        Assert.Equal(names.Order(), names);
        // The shown page's names must be the export's leading names, in the same order.
        Assert.Equal(Cells(app, "Name"), names.Take(Cells(app, "Name").Count));
    }

    [Fact]
    public async Task A_rows_ID_opens_its_form()
    {
        await PostTicket("CSI", "Rana");
        var app = OpenList();
        var name = Cells(app, "Name")[0];

        await app.InvokeAsync(() => app.Find("tbody a.form-link").Click());

        // The form dialog must hold an input whose value is the first row's name.
        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".mud-dialog input"), x => x.GetAttribute("value") == name), Wait);
    }
}

/// <summary>
/// DisableParallelization keeps this collection from running alongside any other, since TZ and the
/// cached local zone belong to the whole process.
/// </summary>
[CollectionDefinition(nameof(AheadOfUtc), DisableParallelization = true)]
public class AheadOfUtc;

/// <summary>The lists in a time zone ahead of UTC (Baghdad's). The zone is the whole process's, so these run alone.</summary>
[Collection(nameof(AheadOfUtc))]
public class AheadOfUtcListTests(Backend backend) : PageTest(backend)
{
    [Theory]
    [InlineData("/ServiceBookingList", "ServiceBooking", "Booking Date")]
    [InlineData("/VehicleEvaluationList", "VehicleEvaluation", "Booking Date")]
    [InlineData("/ServiceReminderList", "ServiceReminder", "Requested Date")]
    [InlineData("/AppointmentConfirmationList", "AppointmentConfirmation", "Appointment Date")]
    public async Task A_ticket_with_no_date_shows_an_empty_date(string url, string set, string column)
    {
        // TZ is saved for the finally block; ClearCachedData makes TimeZoneInfo.Local be read
        // again, so the new zone takes effect in this process.
        var zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Baghdad");
        TimeZoneInfo.ClearCachedData();
        try
        {
            var id = await Post(set, new { name = "No Date", phone = "0770" });
            var app = Open(url);
            if (set == "AppointmentConfirmation") // its default filter, from today on, is removed first
            {
                // Waits until the page has applied its filter and closed the panel before opening
                // the panel to remove the filter.
                app.WaitForAssertion(() => { Assert.NotEmpty(app.FindAll("button.filter-button.filtered")); Assert.Empty(app.FindAll(".filters-panel")); }, Wait);
                await app.InvokeAsync(() => app.Find("button.filter-button.filtered").Click());
                await app.InvokeAsync(() => app.Find(".filters-panel .remove-filter-button").Click());
            }

            // The row is picked by its ID link and the cell by the column's data-label; an empty
            // cell shows the missing date is rendered as blank and not as a date.
            app.WaitForAssertion(() => Assert.Equal("", app.FindAll("tbody tr")
                .Single(x => x.QuerySelector("a.form-link")?.TextContent == id).QuerySelector($"td[data-label='{column}']").TextContent.Trim()), Wait);
        }
        finally
        {
            // Restores the saved TZ (null removes the variable) and clears the cache again so
            // later tests see the original zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
