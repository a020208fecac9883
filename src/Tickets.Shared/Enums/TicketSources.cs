/*
 * Channels a ticket arrives through; TicketSourceChip gives each an icon, and 0 is Phone.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum TicketSources
{
    [Description("Phone Call")]
    Phone = 0,

    [Description("Website")]
    Website = 1,

    [Description("Mobile App")]
    MobileApp = 2,

    [Description("WhatsApp")]
    WhatsApp = 3,

    [Description("Walk-in")]
    WalkIn = 4,
}
