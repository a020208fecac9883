/*
 * Events-tab row for Lost-AUIO tickets; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.LostAUIO;

public class LostAUIOEventListDTO : TicketEventListDTOBase
{
}
