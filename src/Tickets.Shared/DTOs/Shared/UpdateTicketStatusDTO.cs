using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.Shared;

/// <summary>Posted to {TicketType}/UpdateStatus: the chosen tickets get the new status, with an action and a message.</summary>
public class UpdateTicketStatusDTO : ShiftEntityViewAndUpsertDTO
{
    public List<string> Ids { get; set; }
    public string TicketType { get; set; }
    public TicketStatuses NewStatus { get; set; }
    public TicketActions TicketAction { get; set; }
    public string Description { get; set; }
}
