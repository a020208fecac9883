using System.ComponentModel.DataAnnotations;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.ExternalLeads;

/// <summary>An import of external leads: a CSV file whose rows become leads of this type, branch and team.</summary>
public class ExternalLeadsFileDTO : ShiftEntityViewAndUpsertDTO
{
    [Required]
    public string Title { get; set; }

    public ExternalLeadsTypes? LeadType { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public List<ShiftFileDTO> Files { get; set; }
}
