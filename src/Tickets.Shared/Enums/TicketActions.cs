/*
 * Follow-up actions for a ticket; NoAction is 0, so an unset value means no action.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum TicketActions
{
    [Description("No Action")]
    NoAction = 0,

    [Description("Call Back")]
    CallBack = 1,

    [Description("Forward to Branch")]
    ForwardToBranch = 2,

    [Description("Escalate to Management")]
    Escalate = 3,
}
