/*
 * Events-tab row for CSI tickets; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.CSI;

public class CSIEventListDTO : TicketEventListDTOBase
{
}
