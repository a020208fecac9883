/*
 * VOC list row on ShiftEntityListDTO, with no name or phone columns. TicketAction is nullable here
 * though VOCDTO's is not, and CloseDate is not nullable. Duration is a nullable int, as in VOCDTO.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.VOC;

namespace Tickets.Shared.DTOs.VOC;

public class VOCListDTO : ShiftEntityListDTO
{
    public TicketPriority TicketPriority { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    public TicketActions? TicketAction { get; set; }
    public VOCType VOCType { get; set; }
    public VOCCategory VOCCategory { get; set; }
    public string CompanyID { get; set; }
    public string CompanyBranchID { get; set; }
    public DateTimeOffset CloseDate { get; set; }
    public int? Duration { get; set; }
    public DateTimeOffset CreateDate { get; set; }
    public DateTimeOffset LastSaveDate { get; set; }
    public string CreatedByUserID { get; set; }
    public string LastSavedByUserID { get; set; }
}
