/*
 * Account-deletion ticket data on TicketDTOBase: the deletion reason, source, an optional
 * requested date and priority.
 */
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.AccountDeletion;

namespace Tickets.Shared.DTOs.AccountDeletion;

public class AccountDeletionDTO : TicketDTOBase
{
    public DeletionReasones DeletionReason { get; set; }
    public TicketSources TicketSource { get; set; }
    public DateTimeOffset? RequestedDate { get; set; }
    public TicketPriority TicketPriority { get; set; }
}
