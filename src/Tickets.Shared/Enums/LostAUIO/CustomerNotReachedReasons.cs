/*
 * Why a customer could not be reached by phone; the zero default is NoAnswer.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.LostAUIO;

public enum CustomerNotReachedReasons
{
    [Description("No Answer")]
    NoAnswer = 0,

    [Description("Phone Switched Off")]
    SwitchedOff = 1,

    [Description("Wrong Number")]
    WrongNumber = 2,
}
