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
}
