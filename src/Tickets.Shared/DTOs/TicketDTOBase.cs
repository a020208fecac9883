using System.ComponentModel.DataAnnotations;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace Tickets.Shared.DTOs;

/// <summary>What every ticket form and the chat tab share; the chat hub also sends it alone.</summary>
public class TicketDTOBase : ShiftEntityViewAndUpsertDTO
{
    [Required]
    public string Name { get; set; }

    [Required]
    public string Phone { get; set; }

    public bool AssignedToAgent { get; set; }

    public ShiftEntitySelectDTO Brand { get; set; }
}
