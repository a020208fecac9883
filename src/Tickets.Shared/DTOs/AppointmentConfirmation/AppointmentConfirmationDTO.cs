/*
 * Appointment-confirmation ticket data on TicketDTOBase. Like ServiceReminderDTO, it carries its
 * own status, source and create date.
 */
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.AppointmentConfirmation;

public class AppointmentConfirmationDTO : TicketDTOBase
{
    public TicketStatuses TicketStatus { get; set; }
    public TicketSources TicketSource { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    /// <summary>
    /// Nullable, unlike CreateDate, so the appointment date can be left unset.
    /// </summary>
    public DateTimeOffset? AppointmentDate { get; set; }
    public string Email { get; set; }
    public Languages Language { get; set; }
    public string WIP { get; set; }
    public string VehicleModel { get; set; }
}
