/*
 * Events-tab row for service bookings; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.ServiceBooking;

public class ServiceBookingEventListDTO : TicketEventListDTOBase
{
}
