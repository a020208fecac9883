// Stand-in for the product's backend API and identity server: the ticket actions the pages post (Update Status,
// CSI's Update Last Called, Appointment Confirmation's Confirm, Assign Date), each changing the stored tickets and
// adding their events.
using System.Text.Json.Nodes;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.DTOs.CSI;
using Tickets.Shared.DTOs.Shared;
using Tickets.Shared.Enums;

namespace Tickets.Api;

public static class TicketActions
{
    /// <summary>The member that Assign Date sets on each ticket type, and the status it moves the ticket to.</summary>
    static readonly Dictionary<string, (string Member, TicketStatuses? Status)> AssignedDates = new(StringComparer.OrdinalIgnoreCase)
    {
        ["AppointmentConfirmation"] = ("AppointmentDate", TicketStatuses.Rescheduled),
        ["ServiceReminder"] = ("RequestedDate", null),
    };

    public static void MapTicketActions(this WebApplication app)
    {
        app.MapPost("/api/{type}/UpdateStatus", async (HttpRequest request, Stores stores, string type) =>
        {
            var (dto, invalid) = await Endpoints.Read(request, typeof(UpdateTicketStatusDTO));
            if (dto is not UpdateTicketStatusDTO update)
                return invalid;
            return Change(stores, request, type, update.Ids, dto, ticket =>
            {
                var description = $"Status changed from {Stores.Status(ticket).Describe()} to {update.NewStatus.Describe()} ({update.TicketAction.Describe()})";
                ticket["TicketStatus"] = (int)update.NewStatus;
                ticket["TicketAction"] = (int)update.TicketAction;
                return string.IsNullOrWhiteSpace(update.Description) ? description : $"{description}\n{update.Description}";
            });
        });

        app.MapPost("/api/CSI/UpdateLastCalled", async (HttpRequest request, Stores stores) =>
        {
            var (dto, invalid) = await Endpoints.Read(request, typeof(UpdateLastCalledDTO));
            if (dto is not UpdateLastCalledDTO update)
                return invalid;
            var ids = update.Selected?.All == true
                ? Endpoints.Filter(stores["CSI"], request, update.Selected.Filter).Select(x => ((ShiftEntityListDTO)x).ID)
                : update.Selected?.Items.Select(x => x.ID);
            return Change(stores, request, "CSI", ids, dto, ticket =>
            {
                ticket["LastCalledDate"] = update.LatCalledDate;
                ticket["LastCalledComment"] = update.Comment;
                return $"Last called on {update.LatCalledDate:F}" + (string.IsNullOrWhiteSpace(update.Comment) ? "" : $"\n{update.Comment}");
            });
        });

        app.MapPost("/api/AppointmentConfirmation/ConfirmAppointment", (HttpRequest request, Stores stores, List<string> keys) =>
            Change(stores, request, "AppointmentConfirmation", keys, keys, ticket =>
            {
                ticket["TicketStatus"] = (int)TicketStatuses.Confirmed;
                return "Appointment confirmed";
            }));

        app.MapPost("/api/{type}/AssignDate", async (HttpRequest request, Stores stores, string type) =>
        {
            if (!AssignedDates.TryGetValue(type, out var assigned))
                return Results.NotFound($"{type} has no date to assign.");
            var (dto, invalid) = await Endpoints.Read(request, typeof(AssignDateDTO));
            if (dto is not AssignDateDTO assign)
                return invalid;
            return Change(stores, request, type, assign.Ids, dto, ticket =>
            {
                ticket[assigned.Member] = assign.Date;
                if (assigned.Status is { } status)
                    ticket["TicketStatus"] = (int)status;
                return $"Date assigned: {assign.Date:F}";
            });
        });
    }

    /// <summary>Applies <paramref name="change"/> (which answers the event's message) to each ticket of
    /// <paramref name="ids"/> in <paramref name="set"/>, stamps it and adds its event; answers <paramref name="answer"/>.</summary>
    static IResult Change(Stores stores, HttpRequest request, string set, IEnumerable<string> ids, object answer, Func<JsonObject, string> change)
    {
        var store = stores[set];
        if (store?.Set.EventSet == null)
            return Results.NotFound($"No ticket set {set}.");
        var tickets = (ids ?? []).Select(id => store.Get(id)?.DeepClone().AsObject()).ToList();
        if (tickets.Count == 0 || tickets.Contains(null))
            return Results.BadRequest(new { message = "Select existing tickets." });

        var userId = Endpoints.UserId(request);
        foreach (var ticket in tickets)
        {
            var oldStatus = Stores.Status(ticket);
            var description = change(ticket);
            stores.Stamp(ticket, store.Set.FormDTO, userId, false);
            store.Replace((string)ticket["ID"], ticket);
            stores.AddEvent(store, ticket, userId, oldStatus, description);
        }
        return Results.Json(answer, Stores.Json);
    }
}
