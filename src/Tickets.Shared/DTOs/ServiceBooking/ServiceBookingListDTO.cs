/*
 * Service-booking list row: the TicketListDTOBase columns plus vehicle, kilometerage, booking date
 * and a count of linked service reminders.
 */
namespace Tickets.Shared.DTOs.ServiceBooking;

public class ServiceBookingListDTO : TicketListDTOBase<ServiceBookingListDTO>
{
    public string Vehicle { get; set; }
    public string Kilometerage { get; set; }
    public int ServiceBookingServiceReminderLinksCount { get; set; }
    public DateTimeOffset BookingDate { get; set; }
}
