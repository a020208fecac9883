/*
 * Outcome of a ticket event; the zero default is Succeeded.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum TicketEventStatuses
{
    [Description("Succeeded")]
    Succeeded = 0,

    [Description("Failed")]
    Failed = 1,
}
