using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs;

/// <summary>The columns shared by the ticket lists that show priority, source and status; T is the deriving list DTO.</summary>
public class TicketListDTOBase<T> : ShiftEntityListDTO
{
    public string Name { get; set; }
    public string Phone { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public TicketSources TicketSource { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    public string CompanyID { get; set; }
    public string CompanyBranchID { get; set; }
    public string TeamID { get; set; }
    public string CityID { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    public DateTimeOffset LastSaveDate { get; set; }
    public string CreatedByUserID { get; set; }
    public string LastSavedByUserID { get; set; }
}
