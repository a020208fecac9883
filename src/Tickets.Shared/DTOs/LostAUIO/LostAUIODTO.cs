/*
 * Lost-AUIO survey ticket data. ReasonForNotVisiting decides which follow-up fields apply.
 * NewVehicle uses the new vehicle type and the new customer's name, phone and address.
 * QualityIssue uses the quality category, CwmNotReachedCustomer the not-reached reason,
 * CustomerRequest the current location, and CWM or MNA the service type.
 * CustomerNotVisitingReasonsChanged clears the fields the current reason does not use, and
 * LostAUIODTOValidator requires the text fields that it does use.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.LostAUIO;

namespace Tickets.Shared.DTOs.LostAUIO;

public class LostAUIODTO : TicketDTOBase
{
    public string Email { get; set; }
    public string Address { get; set; }
    public string VIN { get; set; }
    public DateTimeOffset? LastVisitDate { get; set; }
    public CustomerNotVisitingReasons ReasonForNotVisiting { get; set; }
    public NewVehicleTypes NewVehicleType { get; set; }
    public QualityIssueCategories QualityIssueCategory { get; set; }
    public CustomerNotReachedReasons CustomerNotReachedReason { get; set; }
    public string NewCustomerName { get; set; }
    public string NewCustomerPhone { get; set; }
    public string NewCustomerAddress { get; set; }
    public string CurrentLocation { get; set; }
    public string ServiceType { get; set; }
    public string Details { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public ShiftEntitySelectDTO City { get; set; }
    public TicketSources TicketSource { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public string Comment { get; set; }

    /// <summary>Clears the survey fields that the form disables for the new <see cref="ReasonForNotVisiting"/>.</summary>
    public void CustomerNotVisitingReasonsChanged()
    {
        // Call this after each reason change, or values from an earlier reason stay set. For
        // example, switching from NewVehicle to QualityIssue sets NewVehicleType to its enum
        // default and nulls the three new-customer strings. QualityIssueCategory is kept.
        if (ReasonForNotVisiting != CustomerNotVisitingReasons.NewVehicle)
        {
            NewVehicleType = default;
            NewCustomerName = null;
            NewCustomerPhone = null;
            NewCustomerAddress = null;
        }

        if (ReasonForNotVisiting != CustomerNotVisitingReasons.QualityIssue)
            QualityIssueCategory = default;

        if (ReasonForNotVisiting != CustomerNotVisitingReasons.CwmNotReachedCustomer)
            CustomerNotReachedReason = default;

        if (ReasonForNotVisiting != CustomerNotVisitingReasons.CustomerRequest)
            CurrentLocation = null;

        // ServiceType is the only field shared by two reasons, so it survives when the reason is
        // either CWM or MNA.
        if (ReasonForNotVisiting != CustomerNotVisitingReasons.CWM && ReasonForNotVisiting != CustomerNotVisitingReasons.MNA)
            ServiceType = null;
    }
}
