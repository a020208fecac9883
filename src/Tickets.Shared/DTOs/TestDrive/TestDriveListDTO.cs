/*
 * Test-drive list row: the TicketListDTOBase columns plus lead sequence, vehicle, campaign and
 * test-drive date.
 */
namespace Tickets.Shared.DTOs.TestDrive;

public class TestDriveListDTO : TicketListDTOBase<TestDriveListDTO>
{
    public long? LeadSequence { get; set; }
    public string Vehicle { get; set; }
    public string CampaignName { get; set; }
    public DateTimeOffset TestDriveDate { get; set; }
}
