using System.ComponentModel.DataAnnotations;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace Tickets.Shared.DTOs.Shared;

/// <summary>Posted to {TicketType}/AssignDate: the chosen tickets get this date.</summary>
public class AssignDateDTO : ShiftEntityViewAndUpsertDTO
{
    public List<string> Ids { get; set; }

    [Required]
    public DateTimeOffset? Date { get; set; }

    public string TicketType { get; set; }
}
