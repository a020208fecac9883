/*
 * Reasons a customer has not visited; Describe() returns each member's [Description] text, so CWM
 * shows its longer label, and the zero default is NewVehicle.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.LostAUIO;

public enum CustomerNotVisitingReasons
{
    [Description("Sold the Vehicle / Bought a New One")]
    NewVehicle = 0,

    [Description("Quality Issue")]
    QualityIssue = 1,

    [Description("Customer Request")]
    CustomerRequest = 2,

    [Description("Serviced at an Outside Workshop (CWM)")]
    CWM = 3,

    [Description("Maintenance Not Needed (MNA)")]
    MNA = 4,

    [Description("Customer Could Not Be Reached")]
    CwmNotReachedCustomer = 5,
}
