/*
 * Vehicle-quotation list row: the TicketListDTOBase columns plus lead sequence, vehicle, trade-in
 * vehicle, campaign name and quotation type.
 */
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.VehicleQuotation;

public class VehicleQuotationListDTO : TicketListDTOBase<VehicleQuotationListDTO>
{
    public long? LeadSequence { get; set; }
    public string Vehicle { get; set; }
    public string TradeInVehicle { get; set; }
    public string CampaignName { get; set; }
    public VehicleQuotationTypes VehicleQuotationType { get; set; }
}
