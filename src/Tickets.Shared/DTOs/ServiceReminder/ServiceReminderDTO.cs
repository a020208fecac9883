/*
 * Service-reminder ticket data. Like AppointmentConfirmationDTO, it carries its own status, source
 * and create date. ServiceReminderStatus is a free string beside the TicketStatuses enum.
 * BuyerName and BuyerNumber sit beside the base Name and Phone.
 */
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.ServiceReminder;

public class ServiceReminderDTO : TicketDTOBase
{
    public TicketStatuses TicketStatus { get; set; }
    public TicketSources TicketSource { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    public DateTimeOffset? RequestedDate { get; set; }
    public string Email { get; set; }
    public Languages Language { get; set; }
    public string ServiceReminderStatus { get; set; }
    public string FirstService { get; set; }
    public string Model { get; set; }
    public string CurrentMileage { get; set; }
    public string BuyerName { get; set; }
    public string BuyerNumber { get; set; }
}
