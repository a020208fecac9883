/*
 * Events-tab row for external leads; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.ExternalLeads;

public class ExternalLeadsEventListDTO : TicketEventListDTOBase
{
}
