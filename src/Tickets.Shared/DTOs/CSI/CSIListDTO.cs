/*
 * CSI list row: the TicketListDTOBase columns plus vehicle details and the last-called date and
 * comment that UpdateLastCalled sets.
 */
namespace Tickets.Shared.DTOs.CSI;

public class CSIListDTO : TicketListDTOBase<CSIListDTO>
{
    public string VIN { get; set; }
    public string WIP { get; set; }
    public string JobType { get; set; }
    public DateTimeOffset CSIDate { get; set; }
    public DateTimeOffset LastCalledDate { get; set; }
    public string LastCalledComment { get; set; }
}
