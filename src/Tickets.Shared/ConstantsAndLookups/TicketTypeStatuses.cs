/*
 * Maps each ticket type name from TicketTypes to the ordered statuses offered for it, so one type
 * string is enough to build a status choice. Each list follows the enum's numbering.
 */
using Tickets.Shared.Enums;

namespace Tickets.Shared.ConstantsAndLookups;

/// <summary>
/// Rescheduled (4) is in no list. Only ServiceBooking offers Confirmed, and VOC offers both
/// Financed and Serviced. AppointmentConfirmation, ServiceReminder and GeneralTicket have no entry.
/// Indexer initializers mean a repeated key would keep the last list rather than throw.
/// </summary>
public static class TicketTypeStatuses
{
    /// <summary>
    /// The statuses a ticket of each type can be moved to with "Update Status",
    /// keyed by the list DTO's name less "ListDTO" (as UpdateStatusForm looks it up).
    /// </summary>
    public static readonly Dictionary<string, List<TicketStatuses>> StatusMapping = new()
    {
        [TicketTypes.CSI] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.LostAUIO] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.TestDrive] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.ServiceBooking] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Confirmed, TicketStatuses.Serviced, TicketStatuses.Closed],
        [TicketTypes.SSC] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.VehicleQuotation] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Financed, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.VehicleEvaluation] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.VOC] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Financed, TicketStatuses.Serviced, TicketStatuses.Resolved, TicketStatuses.Closed],
        [TicketTypes.ExternalLeads] = [TicketStatuses.Open, TicketStatuses.InProgress, TicketStatuses.Resolved, TicketStatuses.Closed],
    };
}
