/*
 * Priority levels in rising order, Low 0 to Severe 3, default Low.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum TicketPriority
{
    [Description("Low")]
    Low = 0,

    [Description("Medium")]
    Medium = 1,

    [Description("High")]
    High = 2,

    [Description("Severe")]
    Severe = 3,
}
