/*
 * Service-reminder list row built straight on ShiftEntityListDTO. It declares its own company,
 * branch, status, date and user columns, and it has no priority, source, team or city columns.
 * ServiceBookingServiceReminderLinksCount has the same name as the count column in
 * ServiceBookingListDTO, here seen from the reminder side.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.ServiceReminder;

public class ServiceReminderListDTO : ShiftEntityListDTO
{
    public string IntegrationId { get; set; }
    public string Name { get; set; }
    public string CustomerMagicNumber { get; set; }
    public string Phone { get; set; }
    public string VIN { get; set; }
    public int ServiceBookingServiceReminderLinksCount { get; set; }
    public string CompanyID { get; set; }
    public string CompanyBranchID { get; set; }
    public DateTimeOffset RequestedDate { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    public string ServiceReminderStatus { get; set; }
    public string Model { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    public DateTimeOffset LastSaveDate { get; set; }
    public string CreatedByUserID { get; set; }
    public string LastSavedByUserID { get; set; }
}
