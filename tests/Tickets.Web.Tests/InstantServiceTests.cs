using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Tickets.Web.Tests;

/// <summary>The page's part of the Instant Service look-up, claim and redeem (the web components themselves run only in a browser).</summary>
public class InstantServiceTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public async Task Page_loads_the_components_points_the_claim_at_the_look_up_and_wires_its_own_elements()
    {
        var app = Open("/instant-service-test");

        app.WaitForAssertion(() => app.Find("dynamic-claim"));
        using var web = new HttpClient { BaseAddress = new Uri(Backend.Address) };
        // Only the path of base-url is kept and sent to Backend.Address, so the host written in
        // the attribute does not matter.
        var lookup = new Uri(app.Find("dynamic-claim").GetAttribute("base-url")).AbsolutePath;
        Assert.NotEmpty(await web.GetFromJsonAsync<JsonElement[]>(lookup + "JTMHV05J604123456"));
        Assert.Contains("customElements.define('dynamic-redeem'", await web.GetStringAsync(app.Find("script[type=module]").GetAttribute("src")));

        Assert.Equal("vinLookup(document.getElementById('vin').value)", app.Find("#vin + div button").GetAttribute("onclick"));
        var wiring = app.Find("script:not([src])").TextContent;
        Assert.Contains("function vinLookup(vin)", wiring);
        Assert.All(Regex.Matches(wiring, @"getElementById\('([\w-]+)'\)"), x => app.Find("#" + x.Groups[1].Value));
    }
}
