using System.ComponentModel;

namespace Tickets.Shared.Enums;

// Starts at 1: 0 means "no status yet" (the status chips skip it).
public enum TicketStatuses
{
    [Description("Open")]
    Open = 1,

    [Description("In Progress")]
    InProgress = 2,

    [Description("Confirmed")]
    Confirmed = 3,

    [Description("Rescheduled")]
    Rescheduled = 4,

    [Description("Financed")]
    Financed = 5,

    [Description("Serviced")]
    Serviced = 6,

    [Description("Resolved")]
    Resolved = 7,

    [Description("Closed")]
    Closed = 8,
}
