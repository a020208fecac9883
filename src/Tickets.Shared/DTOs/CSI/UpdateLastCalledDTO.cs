using System.ComponentModel.DataAnnotations;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace Tickets.Shared.DTOs.CSI;

/// <summary>Posted to CSI/UpdateLastCalled: the chosen CSI rows get this last-called date and comment.</summary>
public class UpdateLastCalledDTO : ShiftEntityViewAndUpsertDTO
{
    public SelectStateDTO<CSIListDTO> Selected { get; set; }

    [Required]
    public DateTimeOffset? LatCalledDate { get; set; }

    public string Comment { get; set; }
}
