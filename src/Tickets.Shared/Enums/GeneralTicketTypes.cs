/*
 * Kinds of general ticket, numbered from 0, so the default is Inquiry.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum GeneralTicketTypes
{
    [Description("Inquiry")]
    Inquiry = 0,

    [Description("Complaint")]
    Complaint = 1,

    [Description("Suggestion")]
    Suggestion = 2,
}
