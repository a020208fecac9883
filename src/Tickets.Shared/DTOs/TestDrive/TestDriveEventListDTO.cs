/*
 * Events-tab row for test drives; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.TestDrive;

public class TestDriveEventListDTO : TicketEventListDTOBase
{
}
