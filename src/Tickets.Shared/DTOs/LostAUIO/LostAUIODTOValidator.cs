/*
 * FluentValidation rules for LostAUIODTO that match CustomerNotVisitingReasonsChanged. Name and
 * phone are always required, plus the text fields that the chosen reason uses. The enum follow-ups
 * (NewVehicleType, QualityIssueCategory, CustomerNotReachedReason) have no rules here, so their
 * default values pass.
 */
using FluentValidation;
using Tickets.Shared.Enums.LostAUIO;

namespace Tickets.Shared.DTOs.LostAUIO;

/// <summary>The customer's name and phone, and the survey fields that the chosen reason asks for.</summary>
public class LostAUIODTOValidator : AbstractValidator<LostAUIODTO>
{
    public LostAUIODTOValidator()
    {
        RuleFor(x => x.Name).NotEmpty();
        RuleFor(x => x.Phone).NotEmpty();

        When(x => x.ReasonForNotVisiting == CustomerNotVisitingReasons.NewVehicle, () =>
        {
            RuleFor(x => x.NewCustomerName).NotEmpty();
            RuleFor(x => x.NewCustomerPhone).NotEmpty();
        });

        When(x => x.ReasonForNotVisiting == CustomerNotVisitingReasons.CustomerRequest, () =>
            RuleFor(x => x.CurrentLocation).NotEmpty());

        When(x => x.ReasonForNotVisiting == CustomerNotVisitingReasons.CWM || x.ReasonForNotVisiting == CustomerNotVisitingReasons.MNA, () =>
            RuleFor(x => x.ServiceType).NotEmpty());
    }
}
