/*
 * SSC list row: the TicketListDTOBase columns plus VIN and email.
 */
namespace Tickets.Shared.DTOs.SSC;

public class SSCListDTO : TicketListDTOBase<SSCListDTO>
{
    public string VIN { get; set; }
    public string Email { get; set; }
}
