/*
 * Service-booking ticket data on TicketDTOBase. Vehicle, VIN and service type are free strings. It
 * adds branch, team and city references, source, priority, a nullable booking date and a message.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.ServiceBooking;

public class ServiceBookingDTO : TicketDTOBase
{
    public string Email { get; set; }
    public string Address { get; set; }
    public string Vehicle { get; set; }
    public string VIN { get; set; }
    /// <summary>
    /// A string, not a number, so whatever is typed is kept as entered.
    /// </summary>
    public string Kilometerage { get; set; }
    public string ServiceType { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public ShiftEntitySelectDTO City { get; set; }
    public TicketSources TicketSource { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public DateTimeOffset? BookingDate { get; set; }
    public string Message { get; set; }
}
