/*
 * General ticket data on TicketDTOBase. It holds customer details, current and wanted vehicle,
 * campaign, platform, and a free subject and message. GeneralTicketType sets the ticket's kind.
 * Branch, team and city are ShiftEntitySelectDTO references.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.GeneralTicket;

public class GeneralTicketDTO : TicketDTOBase
{
    public Genders Gender { get; set; }
    /// <summary>
    /// This is a DateTime, not a DateTimeOffset like the other dates in these DTOs, so it carries
    /// no offset.
    /// </summary>
    public DateTime? Birthdate { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public GeneralTicketTypes GeneralTicketType { get; set; }
    public string Vehicle { get; set; }
    public string CurrentVehicle { get; set; }
    public string CampaignName { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO City { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public TicketSources TicketSource { get; set; }
    public Platforms Platform { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public string Subject { get; set; }
    public string Message { get; set; }
}
