/*
 * Business area a VOC entry concerns; values start at 0, so the default is Sales.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.VOC;

public enum VOCCategory
{
    [Description("Sales")]
    Sales = 0,

    [Description("After-Sales Service")]
    Service = 1,

    [Description("Spare Parts")]
    SpareParts = 2,

    [Description("Call Centre")]
    CallCentre = 3,
}
