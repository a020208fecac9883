using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using Tickets.Api;
using Tickets.Shared.DTOs.CSI;
using Tickets.Web.Shared;

namespace Tickets.Web.Tests;

public class ChatTests(Backend backend) : PageTest(backend)
{
    [Fact]
    public async Task Chat_tab_shows_the_webhook_messages_live_and_sends_the_agents()
    {
        var id = await Post("CSI", new { name = "Karim", phone = "0770", assignedToAgent = true });
        var app = Open($"/CSIForm/{id}");
        // The tab is found and clicked inside WaitForAssertion so the step is retried until the
        // form has loaded the ticket and drawn its tabs; Single throws while no tab, or more than
        // one, mentions Chat.
        app.WaitForAssertion(() => app.FindAll(".mud-tab").Single(x => x.TextContent.Contains("Chat")).Click(), Wait);
        app.WaitForAssertion(() => Assert.Contains("Connected", app.Find(".connection-info").TextContent), Wait);

        // In the browser the hub's callbacks render the tab; in bUnit they run off its dispatcher, so the test renders it.
        var tabs = app.FindComponent<TicketTabs<CSIEventListDTO>>();
        async Task Shows(string markup)
        {
            // Tries up to 100 times, 100 ms apart (about ten seconds), re-rendering between tries;
            // the closing Assert reports the markup if it never appears.
            for (var i = 0; i < 100 && !tabs.Markup.Contains(markup); i++)
            {
                await Task.Delay(100);
                tabs.Render();
            }
            Assert.Contains(markup, tabs.Markup);
        }

        // The inbound text reaches the open tab only through the backend and its hub, never
        // through the page itself.
        await Api.PostAsJsonAsync($"ServiceReminder/conversation-webhook/CSI/{id}",
            new { api = "infobip-conversations", direction = "INBOUND", contentType = "TEXT", content = new { text = "Hi, I need a service" } });
        await Shows("Hi, I need a service");

        app.Find("input.chat-input").Input("See you at ten");
        app.Find("input.chat-input").KeyDown("Enter");

        // The hub's answer (stamped _ts) turns the message's clock into a tick.
        await Shows("M9 16.17L4.83 12");
        // Reads the conversation straight from the backend's Stores under the key "{id}-CSI", from
        // the earliest possible time, so every stored message is included.
        var stored = Conversations.Since(Backend.Services.GetRequiredService<Stores>(), $"{id}-CSI", DateTimeOffset.MinValue);
        Assert.Contains(stored, x => (string)x["whatsApp"]?["text"] == "See you at ten");
    }

    [Fact]
    public async Task Chat_connects_when_it_is_the_second_tab_for_want_of_an_event_set()
    {
        var id = await Post("CSI", new { name = "Karim", phone = "0770" });
        // TicketTabs is rendered alone with a bare CSIDTO and the set name, so the chat must
        // connect without the event set the form page would supply.
        var tabs = Render<TicketTabs<CSIEventListDTO>>(p => p
            .Add(x => x.TheItem, new CSIDTO { ID = id, Name = "Karim", Phone = "0770" })
            .Add(x => x.TicketTypeName, "CSI"));

        await tabs.InvokeAsync(() => tabs.FindAll(".mud-tab").Single(x => x.TextContent.Contains("Chat")).Click());

        tabs.WaitForAssertion(() => Assert.Contains("Connected", tabs.Find(".connection-info").TextContent), Wait);
    }
}
