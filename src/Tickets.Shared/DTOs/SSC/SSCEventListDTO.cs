/*
 * Events-tab row for SSC tickets; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.SSC;

public class SSCEventListDTO : TicketEventListDTOBase
{
}
