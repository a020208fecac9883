/*
 * Payment form of a vehicle quotation; the zero default is Cash.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum VehicleQuotationTypes
{
    [Description("Cash")]
    Cash = 0,

    [Description("Installments")]
    Installments = 1,

    [Description("Trade-In")]
    TradeIn = 2,
}
