using Tickets.Shared.Enums;

namespace Tickets.Shared.ConstantsAndLookups;

public static class TicketTypeStatuses
{
    /// <summary>
    /// The statuses a ticket of each type can be moved to with "Update Status",
    /// keyed by the list DTO's name less "ListDTO" (as UpdateStatusForm looks it up).
    /// </summary>
    public static readonly Dictionary<string, List<TicketStatuses>> StatusMapping = new()
    {
        ["CSI"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["LostAUIO"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["TestDrive"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["ServiceBooking"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Confirmed, TicketStatuses.Serviced, TicketStatuses.Closed],
        ["SSC"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["VehicleQuotation"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Financed, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["VehicleEvaluation"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["VOC"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Financed, TicketStatuses.Serviced, TicketStatuses.Resolved, TicketStatuses.Closed],
        ["ExternalLeads"] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
    };
}
