/*
 * Events-tab row for general tickets; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.GeneralTicket;

public class GeneralTicketEventListDTO : TicketEventListDTOBase
{
}
