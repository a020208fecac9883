/*
 * Kind of VOC feedback, from Complaint (0) to Inquiry (3); default Complaint.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.VOC;

public enum VOCType
{
    [Description("Complaint")]
    Complaint = 0,

    [Description("Suggestion")]
    Suggestion = 1,

    [Description("Compliment")]
    Compliment = 2,

    [Description("Inquiry")]
    Inquiry = 3,
}
