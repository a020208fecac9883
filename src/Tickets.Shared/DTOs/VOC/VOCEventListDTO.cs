/*
 * Events-tab row for VOC tickets; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.VOC;

public class VOCEventListDTO : TicketEventListDTOBase
{
}
