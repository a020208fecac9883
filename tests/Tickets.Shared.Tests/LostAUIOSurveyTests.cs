/*
 * Checks that CustomerNotVisitingReasonsChanged on LostAUIODTO clears each survey field the chosen
 * reason does not use, while keeping the rest and Details. Each InlineData row gives a reason and
 * the space-separated names of the fields that must stay filled. The test starts from a ticket
 * with every survey field set, then reads back which ones still hold a value.
 */
using Tickets.Shared.DTOs.LostAUIO;
using Tickets.Shared.Enums.LostAUIO;
using Xunit;

namespace Tickets.Shared.Tests;

public class LostAUIOSurveyTests
{
    // LostAUIOForm enables each survey field only for these reasons; Details is always enabled.
    [Theory]
    [InlineData(CustomerNotVisitingReasons.NewVehicle, "NewVehicleType NewCustomerName NewCustomerPhone NewCustomerAddress")]
    [InlineData(CustomerNotVisitingReasons.QualityIssue, "QualityIssueCategory")]
    [InlineData(CustomerNotVisitingReasons.CustomerRequest, "CurrentLocation")]
    [InlineData(CustomerNotVisitingReasons.CWM, "ServiceType")]
    [InlineData(CustomerNotVisitingReasons.MNA, "ServiceType")]
    [InlineData(CustomerNotVisitingReasons.CwmNotReachedCustomer, "CustomerNotReachedReason")]
    public void Changing_the_reason_clears_the_survey_fields_it_disables(CustomerNotVisitingReasons reason, string kept)
    {
        // Every survey field is filled first, so any field the reason disables shows up as
        // cleared.
        var ticket = new LostAUIODTO
        {
            ReasonForNotVisiting = reason,
            NewVehicleType = NewVehicleTypes.OtherBrand,
            NewCustomerName = "name",
            NewCustomerPhone = "phone",
            NewCustomerAddress = "address",
            QualityIssueCategory = QualityIssueCategories.Price,
            CustomerNotReachedReason = CustomerNotReachedReasons.WrongNumber,
            CurrentLocation = "location",
            ServiceType = "service",
            Details = "details",
        };

        ticket.CustomerNotVisitingReasonsChanged();

        // An enum field counts as cleared when it is back at its default, and a string field when
        // it is null.
        var filled = new Dictionary<string, bool>
        {
            ["NewVehicleType"] = ticket.NewVehicleType != default,
            ["NewCustomerName"] = ticket.NewCustomerName != null,
            ["NewCustomerPhone"] = ticket.NewCustomerPhone != null,
            ["NewCustomerAddress"] = ticket.NewCustomerAddress != null,
            ["QualityIssueCategory"] = ticket.QualityIssueCategory != default,
            ["CustomerNotReachedReason"] = ticket.CustomerNotReachedReason != default,
            ["CurrentLocation"] = ticket.CurrentLocation != null,
            ["ServiceType"] = ticket.ServiceType != null,
        };
        // The surviving names are joined in the order of the dictionary above, and each expected
        // string follows that order. For NewVehicle, that is the four New... fields in turn.
        Assert.Equal(kept, string.Join(" ", filled.Where(x => x.Value).Select(x => x.Key)));
        Assert.Equal("details", ticket.Details);
    }
}
