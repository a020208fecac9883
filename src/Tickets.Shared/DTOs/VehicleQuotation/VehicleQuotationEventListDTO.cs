/*
 * Events-tab row for vehicle quotations; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.VehicleQuotation;

public class VehicleQuotationEventListDTO : TicketEventListDTOBase
{
}
