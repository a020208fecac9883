/*
 * Checks the status lookups the pages use. StatusMapping must offer a distinct set of statuses,
 * including Closed, for each list that has an Update Status button. Describe must turn plain,
 * nullable and null enum values into text.
 */
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs.CSI;
using Tickets.Shared.DTOs.ExternalLeads;
using Tickets.Shared.DTOs.LostAUIO;
using Tickets.Shared.DTOs.ServiceBooking;
using Tickets.Shared.DTOs.SSC;
using Tickets.Shared.DTOs.TestDrive;
using Tickets.Shared.DTOs.VehicleEvaluation;
using Tickets.Shared.DTOs.VehicleQuotation;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums;
using Xunit;

namespace Tickets.Shared.Tests;

public class StatusMappingTests
{
    // Every list with an Update Status button: UpdateStatusForm looks up typeof(ListDTO).Name less "ListDTO".
    [Theory]
    [InlineData(typeof(CSIListDTO))]
    [InlineData(typeof(LostAUIOListDTO))]
    [InlineData(typeof(TestDriveListDTO))]
    [InlineData(typeof(ServiceBookingListDTO))]
    [InlineData(typeof(SSCListDTO))]
    [InlineData(typeof(VehicleQuotationListDTO))]
    [InlineData(typeof(VehicleEvaluationListDTO))]
    [InlineData(typeof(VOCListDTO))]
    [InlineData(typeof(ExternalLeadsListDTO))]
    public void StatusMapping_offers_distinct_statuses_including_closed(Type listDto)
    {
        // The key is the list DTO's name without "ListDTO", so CSIListDTO looks up "CSI" and
        // ExternalLeadsListDTO looks up "ExternalLeads".
        var statuses = TicketTypeStatuses.StatusMapping[listDto.Name.Replace("ListDTO", "")];

        Assert.Contains(TicketStatuses.Closed, statuses);
        // Equal counts before and after Distinct mean no status is offered twice.
        Assert.Equal(statuses.Count, statuses.Distinct().Count());
    }

    [Fact]
    public void Describe_gives_description_name_or_empty()
    {
        TicketStatuses? nullable = TicketStatuses.InProgress;
        TicketStatuses? none = null;

        // Describe gives an enum's description where it has one, as with "In Progress".
        // DayOfWeek.Monday checks the fallback to the plain name, and a null value gives an empty
        // string.
        Assert.Equal("In Progress", TicketStatuses.InProgress.Describe());
        Assert.Equal("In Progress", nullable.Describe());
        Assert.Equal("", none.Describe());
        Assert.Equal("Monday", DayOfWeek.Monday.Describe());
    }
}
