/*
 * Lost-AUIO list row: the TicketListDTOBase columns plus VIN, last visit date, the not-visiting
 * reason and its three follow-up enums.
 */
using Tickets.Shared.Enums.LostAUIO;

namespace Tickets.Shared.DTOs.LostAUIO;

public class LostAUIOListDTO : TicketListDTOBase<LostAUIOListDTO>
{
    public string VIN { get; set; }
    public CustomerNotVisitingReasons ReasonForNotVisiting { get; set; }
    public CustomerNotReachedReasons CustomerNotReachedReason { get; set; }
    public NewVehicleTypes NewVehicleType { get; set; }
    public QualityIssueCategories QualityIssueCategory { get; set; }
    public DateTimeOffset LastVisitDate { get; set; }
}
