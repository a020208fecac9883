/*
 * Checks the LostAUIO ticket validator, which asks for the fields of the chosen reason, and the
 * Update Status validator. Each test compares the names of the properties in error, or only
 * whether the result is valid.
 */
using Tickets.Shared.DTOs.LostAUIO;
using Tickets.Shared.DTOs.Shared;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.LostAUIO;
using Xunit;

namespace Tickets.Shared.Tests;

public class ValidatorTests
{
    [Fact]
    public void LostAUIO_needs_the_fields_of_the_chosen_reason()
    {
        var ticket = new LostAUIODTO { Name = "Ali", Phone = "0750", ReasonForNotVisiting = CustomerNotVisitingReasons.NewVehicle, NewCustomerName = "Zaid" };

        var result = new LostAUIODTOValidator().Validate(ticket);

        // With NewVehicle chosen and only NewCustomerName filled, the phone is the single error.
        // Name and Phone are set, and neither NewVehicleType nor NewCustomerAddress is reported.
        Assert.Equal([nameof(LostAUIODTO.NewCustomerPhone)], result.Errors.Select(x => x.PropertyName));
    }

    [Fact]
    public void LostAUIO_passes_when_the_reason_asks_for_nothing_more()
    {
        // QualityIssue passes even with no QualityIssueCategory set.
        var ticket = new LostAUIODTO { Name = "Ali", Phone = "0750", ReasonForNotVisiting = CustomerNotVisitingReasons.QualityIssue };

        Assert.True(new LostAUIODTOValidator().Validate(ticket).IsValid);
    }

    [Fact]
    public void UpdateTicketStatus_needs_tickets_and_a_status()
    {
        var result = new UpdateTicketStatusDTOValidator().Validate(new UpdateTicketStatusDTO { Ids = [] });

        // Errors come in the order Ids, then NewStatus. An empty Ids list fails, and so does a
        // NewStatus left unset.
        Assert.Equal([nameof(UpdateTicketStatusDTO.Ids), nameof(UpdateTicketStatusDTO.NewStatus)], result.Errors.Select(x => x.PropertyName));
    }

    [Fact]
    public void UpdateTicketStatus_passes_with_tickets_and_a_status()
    {
        var dto = new UpdateTicketStatusDTO { Ids = ["1"], TicketType = "CSI", NewStatus = TicketStatuses.Resolved };

        Assert.True(new UpdateTicketStatusDTOValidator().Validate(dto).IsValid);
    }
}
