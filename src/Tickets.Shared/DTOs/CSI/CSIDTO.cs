/*
 * CSI ticket data on top of TicketDTOBase's name and phone. Branch, team and city are
 * ShiftEntitySelectDTO references rather than the plain ID strings that CSIListDTO's base carries.
 * CSIDate is nullable here but not in the list row.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.CSI;

public class CSIDTO : TicketDTOBase
{
    public string Email { get; set; }
    public string Address { get; set; }
    public string VIN { get; set; }
    public string WIP { get; set; }
    public string JobType { get; set; }
    public DateTimeOffset? CSIDate { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public ShiftEntitySelectDTO City { get; set; }
    public TicketSources TicketSource { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public string SurveyId { get; set; }
}
