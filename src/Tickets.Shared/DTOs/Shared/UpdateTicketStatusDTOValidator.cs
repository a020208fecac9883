using FluentValidation;

namespace Tickets.Shared.DTOs.Shared;

/// <summary>At least one ticket chosen and a new status picked (0 is "no status").</summary>
public class UpdateTicketStatusDTOValidator : AbstractValidator<UpdateTicketStatusDTO>
{
    public UpdateTicketStatusDTOValidator()
    {
        RuleFor(x => x.Ids).NotEmpty();
        RuleFor(x => x.NewStatus).IsInEnum().WithMessage("Choose the new status.");
    }
}
