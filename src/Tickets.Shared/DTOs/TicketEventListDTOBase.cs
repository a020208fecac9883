/*
 * ITicketEventListDTO names the event columns, and TicketEventListDTOBase implements them on
 * ShiftEntityListDTO. Each per-type EventListDTO here is an empty subclass, so any of them can be
 * handled through the interface.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs;

/// <summary>A row of a ticket's Events tab.</summary>
public interface ITicketEventListDTO
{
    string TicketID { get; set; }
    DateTimeOffset InsertDate { get; set; }
    DateTimeOffset EventDate { get; set; }
    /// <summary>
    /// OldStatus and NewStatus are nullable, so an event that changes no status can leave them
    /// null.
    /// </summary>
    TicketStatuses? OldStatus { get; set; }
    TicketStatuses? NewStatus { get; set; }
    TicketEventTypes EventType { get; set; }
    TicketEventStatuses TicketEventStatus { get; set; }
    string UserID { get; set; }
    string Description { get; set; }
}

public class TicketEventListDTOBase : ShiftEntityListDTO, ITicketEventListDTO
{
    public string TicketID { get; set; }
    public DateTimeOffset InsertDate { get; set; }
    public DateTimeOffset EventDate { get; set; }
    public TicketStatuses? OldStatus { get; set; }
    public TicketStatuses? NewStatus { get; set; }
    public TicketEventTypes EventType { get; set; }
    public TicketEventStatuses TicketEventStatus { get; set; }
    public string UserID { get; set; }
    public string Description { get; set; }
}
