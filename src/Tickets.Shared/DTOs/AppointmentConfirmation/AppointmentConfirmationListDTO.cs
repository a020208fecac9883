/*
 * List row for appointment confirmations. It derives from ShiftEntityListDTO directly rather than
 * TicketListDTOBase, so it declares its own company, branch, status, date and user columns, and it
 * has no priority, source, team or city columns.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.AppointmentConfirmation;

public class AppointmentConfirmationListDTO : ShiftEntityListDTO
{
    public string WIP { get; set; }
    public string Name { get; set; }
    public string CustomerMagicNumber { get; set; }
    public string Phone { get; set; }
    public string VIN { get; set; }
    public string CompanyID { get; set; }
    public string CompanyBranchID { get; set; }
    public DateTimeOffset AppointmentDate { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    public DateTimeOffset LastSaveDate { get; set; }
    public string CreatedByUserID { get; set; }
    public string LastSavedByUserID { get; set; }
}
