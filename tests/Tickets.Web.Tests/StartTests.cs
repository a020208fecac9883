/*
 * Opens the home page and checks the signed-in user's role text, today's weekday name in the
 * current culture, and menu links to the CSI list and the archived reminders.
 */
namespace Tickets.Web.Tests;

public class StartTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public void Home_page_shows_the_day_the_menu_and_the_signed_in_user()
    {
        var app = Open("/");

        app.WaitForAssertion(() => Assert.Contains("Call Centre Agent", app.Markup));
        Assert.Contains(DateTime.Now.ToString("dddd"), app.Find(".week-name").TextContent);
        var links = app.FindAll("a.mud-nav-link").Select(x => x.GetAttribute("href")).ToList();
        Assert.Contains("/CSIList", links);
        Assert.Contains("/ServiceReminderList/Archived", links);
    }
}
