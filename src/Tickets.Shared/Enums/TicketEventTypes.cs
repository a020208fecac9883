/*
 * What kind of change a ticket event records; zero is Created.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum TicketEventTypes
{
    [Description("Created")]
    Created = 0,

    [Description("Updated")]
    Updated = 1,

    [Description("Status Changed")]
    StatusChanged = 2,
}
