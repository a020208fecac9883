/*
 * External-lead list row built directly on ShiftEntityListDTO. The ExternalLeadsFile-prefixed
 * columns hold values of the lead's ExternalLeadsFile: its lead type, team and ID. LeadStatus is a
 * free string beside the TicketStatuses enum.
 */
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.ExternalLeads;

public class ExternalLeadsListDTO : ShiftEntityListDTO
{
    public long? LeadSequence { get; set; }
    public long? ContactSequence { get; set; }
    public string LeadStatus { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Campaign { get; set; }
    public DateTimeOffset LeadDate { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    /// <summary>
    /// Nullable like ExternalLeadsFileDTO.LeadType, so a file with no type gives null here.
    /// </summary>
    public ExternalLeadsTypes? ExternalLeadsFileLeadType { get; set; }
    public string ExternalLeadsFileTeamID { get; set; }
    public long ExternalLeadsFileID { get; set; }
}
