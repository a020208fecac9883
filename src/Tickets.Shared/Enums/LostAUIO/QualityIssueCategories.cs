/*
 * Categories of a quality complaint, repair through staff behaviour; values start at 0, so default
 * is RepairQuality.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.LostAUIO;

public enum QualityIssueCategories
{
    [Description("Repair Not Fixed")]
    RepairQuality = 0,

    [Description("High Prices")]
    Price = 1,

    [Description("Long Waiting Time")]
    WaitingTime = 2,

    [Description("Staff Behaviour")]
    StaffBehaviour = 3,
}
