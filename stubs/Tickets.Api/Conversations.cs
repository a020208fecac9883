// Stand-in for the product's backend (its ServiceReminder conversation SignalR hub) and for the WhatsApp provider
// Infobip's webhook: keeps each ticket's WhatsApp conversation in memory, answers and pushes its messages to the Chat
// tab of TicketTabs, lets the agent take the conversation from the bot, and takes the provider's messages and delivery
// or rejection reports at a plain endpoint.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

namespace Tickets.Api;

public static class Conversations
{
    public static void MapConversations(this WebApplication app)
    {
        app.MapHub<ConversationHub>("/api/ServiceReminder/conversation-signalr-hub");

        // Infobip's webhook: a message of the ticket's conversation (inbound, or outbound such as a template), or a
        // delivery or rejection report ({"id": a stored message's id, "delivered" or "rejected": true}).
        app.MapPost("/api/ServiceReminder/conversation-webhook/{ticketType}/{id}",
            async (Stores stores, IHubContext<ConversationHub> hub, string ticketType, string id, JsonObject message) =>
            {
                if (stores[ticketType] is not { Set.EventSet: not null } store || store.Get(id) == null)
                    return Results.NotFound($"No {ticketType} ticket {id}.");

                var conversation = Name(id, store.Set.Name);
                var saved = Save(stores, conversation, message);
                if (saved == null)
                    return Results.BadRequest(new { message = "No stored message has this id, and a new message needs its \"api\": infobip-conversations or infobip-omni-failover." });

                await hub.Clients.Group(conversation).SendAsync(conversation, new JsonArray(saved.DeepClone()));
                return Results.Json(saved, Stores.Json);
            });
    }

    /// <summary>The conversation of a ticket, also the name of its group and of the event its messages are pushed as.</summary>
    public static string Name(string ticketId, string ticketTypeName) => $"{ticketId}-{ticketTypeName}";

    static List<JsonObject> Messages(Stores stores, string conversation) =>
        stores.Conversations.GetOrAdd(conversation, _ => []);

    /// <summary>Stores <paramref name="message"/> (with a new id and the server's date when it has none) or, when its id is a
    /// stored message's, merges it into that one; stamps it with the server's time (<c>_ts</c>) and answers a copy.
    /// A new message without "api" is not stored (null).</summary>
    public static JsonObject Save(Stores stores, string conversation, JsonObject message)
    {
        var messages = Messages(stores, conversation);
        lock (messages)
        {
            var stored = messages.Find(x => string.Equals(x["id"]?.ToString(), message["id"]?.ToString(), StringComparison.OrdinalIgnoreCase));
            if (stored == null)
            {
                if (message["api"] == null)
                    return null;
                stored = message.DeepClone().AsObject();
                stored["id"] ??= Guid.NewGuid().ToString();
                stored["messageDate"] ??= DateTime.UtcNow.ToString("O");
                messages.Add(stored);
            }
            else
            {
                foreach (var (name, value) in message)
                    stored[name] = value?.DeepClone();
            }
            stored["_ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return stored.DeepClone().AsObject();
        }
    }

    /// <summary>Copies of the conversation's messages dated after <paramref name="date"/>, oldest first.</summary>
    public static JsonArray Since(Stores stores, string conversation, DateTimeOffset date)
    {
        var messages = Messages(stores, conversation);
        lock (messages)
            return new JsonArray(messages.Where(x => Date(x) > date).OrderBy(Date).Select(x => x.DeepClone()).ToArray());
    }

    static DateTimeOffset Date(JsonObject message) =>
        DateTimeOffset.Parse((string)message["messageDate"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
}

/// <summary>The Chat tab's hub. A client joins the group of each conversation it calls about; a conversation's messages
/// and its ticket's assignment are pushed to its group only.</summary>
public class ConversationHub(Stores stores) : Hub
{
    /// <summary>Answers the caller the conversation's messages dated after <paramref name="lastDate"/>.</summary>
    public async Task GetMessages(string phone, string ticketId, DateTime? lastDate, string ticketTypeName)
    {
        var conversation = await Join(ticketId, ticketTypeName);
        var date = lastDate ?? DateTime.MinValue;
        if (date.Kind == DateTimeKind.Unspecified)
            date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
        await Clients.Caller.SendAsync(conversation, Conversations.Since(stores, conversation, date));
    }

    /// <summary>Stores the agent's message under the id the page gave it (sent through the provider, as far as a
    /// stand-in goes) and pushes it, with the server's time, to the conversation's listeners.</summary>
    public async Task SendTextMessage(string phone, string ticketId, Guid id, string ticketTypeName, string brand, string text)
    {
        var conversation = await Join(ticketId, ticketTypeName);
        var message = Conversations.Save(stores, conversation, new JsonObject
        {
            ["api"] = "infobip-omni-failover",
            ["whatsApp"] = new JsonObject { ["text"] = text },
            ["id"] = id.ToString(),
            ["messageDate"] = DateTime.UtcNow.ToString("O"),
        });
        await Clients.Group(conversation).SendAsync(conversation, new JsonArray(message));
    }

    /// <summary>Hands the conversation from the bot to the agent or back: flips the ticket's AssignedToAgent, stamps it
    /// with the user (the bearer token's, else the one the page names), adds its event and pushes the ticket.</summary>
    public async Task ToggleAssignedToAgent(string phone, string ticketId, string ticketTypeName, string userId)
    {
        var conversation = await Join(ticketId, ticketTypeName);
        var store = stores[ticketTypeName];
        var ticket = store?.Get(ticketId)?.DeepClone().AsObject() ?? throw new HubException($"No {ticketTypeName} ticket {ticketId}.");

        // The browser's WebSocket carries no Authorization header, so the user the page names stands in for it.
        userId = Endpoints.UserId(Context.GetHttpContext().Request) ?? userId;

        var assignedToAgent = (bool?)ticket["AssignedToAgent"] != true;
        ticket["AssignedToAgent"] = assignedToAgent;
        stores.Stamp(ticket, store.Set.FormDTO, userId, false);
        store.Replace(ticketId, ticket);
        stores.AddEvent(store, ticket, userId, Stores.Status(ticket),
            assignedToAgent ? "Conversation assigned to an agent" : "Conversation assigned to the bot");

        await Clients.Group(conversation).SendAsync($"{conversation}-AssignedToAgentChanged", store.Form(ticket));
    }

    async Task<string> Join(string ticketId, string ticketTypeName)
    {
        var conversation = Conversations.Name(ticketId, ticketTypeName);
        await Groups.AddToGroupAsync(Context.ConnectionId, conversation);
        return conversation;
    }
}
