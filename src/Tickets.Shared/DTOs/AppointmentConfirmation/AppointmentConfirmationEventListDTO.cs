/*
 * Events-tab row for appointment confirmations; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.AppointmentConfirmation;

public class AppointmentConfirmationEventListDTO : TicketEventListDTOBase
{
}
