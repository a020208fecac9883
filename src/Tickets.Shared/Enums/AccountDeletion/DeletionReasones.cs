/*
 * Lists reasons for deleting an account; Describe() returns each [Description] text, and
 * default(DeletionReasones) is NoLongerUsed.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.AccountDeletion;

public enum DeletionReasones
{
    [Description("No Longer Uses the App")]
    NoLongerUsed = 0,

    [Description("Privacy Concerns")]
    PrivacyConcerns = 1,

    [Description("Duplicate Account")]
    DuplicateAccount = 2,

    [Description("Other")]
    Other = 3,
}
