/*
 * External-lead ticket data on TicketDTOBase: contact email, language, a branch reference and the
 * campaign name.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;

namespace Tickets.Shared.DTOs.ExternalLeads;

public class ExternalLeadsDTO : TicketDTOBase
{
    public string Email { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public string Campaign { get; set; }
}
