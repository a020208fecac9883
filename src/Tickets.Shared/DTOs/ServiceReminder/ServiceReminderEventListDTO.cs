/*
 * Events-tab row for service reminders; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.ServiceReminder;

public class ServiceReminderEventListDTO : TicketEventListDTOBase
{
}
