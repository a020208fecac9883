/*
 * Vehicle-evaluation list row: the TicketListDTOBase columns plus vehicle, kilometerage and
 * booking date.
 */
namespace Tickets.Shared.DTOs.VehicleEvaluation;

public class VehicleEvaluationListDTO : TicketListDTOBase<VehicleEvaluationListDTO>
{
    public string Vehicle { get; set; }
    public string Kilometerage { get; set; }
    public DateTimeOffset BookingDate { get; set; }
}
