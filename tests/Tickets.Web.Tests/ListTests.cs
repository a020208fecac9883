using System.Net.Http.Json;

namespace Tickets.Web.Tests;

public class ListTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public async Task CSI_list_loads_its_tickets_with_the_foreign_names()
    {
        await Api.PostAsJsonAsync("CSI", new { name = "Karim", phone = "0770", companyBranch = new { value = "3" }, team = new { value = "3" } });

        var app = Open("/CSIList");

        app.WaitForAssertion(() => Assert.Contains("Baghdad Workshop", app.Markup), TimeSpan.FromSeconds(10));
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

        app.WaitForAssertion(() => Assert.Contains(app.FindAll("a.form-link"), x => x.TextContent == id), TimeSpan.FromSeconds(10));
    }
}

/// <summary>The grid's work, on the CSI list.</summary>
public class CSIListTests(Backend backend) : PageTest(backend)
{
    IRenderedComponent<App> OpenList()
    {
        var app = Open("/CSIList");
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("tbody a.form-link")), Wait);
        return app;
    }

    static List<string> Cells(IRenderedComponent<App> app, string column) =>
        app.FindAll($"tbody td[data-label='{column}']").Select(x => x.TextContent.Trim()).ToList();

    static AngleSharp.Dom.IElement Header(IRenderedComponent<App> app, string title) =>
        app.FindAll("th").First(x => x.QuerySelector(".sortable-column-header")?.TextContent == title);

    [Fact]
    public async Task Pages_by_PageSize_rows()
    {
        for (var i = 0; i < 11; i++)
            await PostTicket("CSI", "Paged");
        var app = OpenList();
        var first = Cells(app, "ID");
        var caption = app.FindAll(".mud-table-pagination-caption").Last();
        var total = int.Parse(caption.TextContent.Split(" of ")[1]);
        Assert.Equal(10, first.Count);

        await app.InvokeAsync(() => app.Find("button[aria-label='Next page']").Click());

        app.WaitForAssertion(() => Assert.Equal(total - 10, Cells(app, "ID").Count), Wait);
        Assert.Empty(Cells(app, "ID").Intersect(first));
    }

    [Fact]
    public async Task Sorts_by_a_clicked_header()
    {
        await PostTicket("CSI", "Zora");
        await PostTicket("CSI", "Aaron");
        var app = OpenList();

        await app.InvokeAsync(() => Header(app, "Name").QuerySelector(".sortable-column-header").Click());

        app.WaitForAssertion(() => Assert.Equal("Aaron", Cells(app, "Name")[0]), Wait);
    }

    [Fact]
    public async Task A_column_filter_narrows_the_rows()
    {
        await PostTicket("CSI", "Farah Filtered");
        await PostTicket("CSI", "Omar");
        var app = OpenList();

        await app.InvokeAsync(() => Header(app, "Name").QuerySelector("button.filter-button").Click());
        app.WaitForElement(".mud-popover-open .filter-input input", Wait);
        await app.InvokeAsync(() => app.Find(".mud-popover-open .filter-input input").Input("Farah"));
        await app.InvokeAsync(() => app.Find(".mud-popover-open .filter-input input").Blur());
        await app.InvokeAsync(() => app.Find(".mud-popover-open .apply-filter-button").Click());

        app.WaitForAssertion(() => Assert.Equal(["Farah Filtered"], Cells(app, "Name")), Wait);
    }

    [Fact]
    public async Task Export_holds_the_shown_rows()
    {
        await PostTicket("CSI", "Ezra");
        var app = OpenList();

        var csv = Uri.UnescapeDataString(app.Find("a[download]").GetAttribute("href"));

        Assert.StartsWith("data:text/csv", csv);
        Assert.All(Cells(app, "Name"), x => Assert.Contains($",{x},", csv));
    }

    [Fact]
    public async Task A_rows_ID_opens_its_form()
    {
        await PostTicket("CSI", "Rana");
        var app = OpenList();
        var name = Cells(app, "Name")[0];

        await app.InvokeAsync(() => app.Find("tbody a.form-link").Click());

        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".mud-dialog input"), x => x.GetAttribute("value") == name), Wait);
    }
}
