using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using ShiftSoftware.ShiftBlazor.Components;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.AppointmentConfirmation;
using Tickets.Web.Shared;
using SolsaTo.ActionTrees;

namespace Tickets.Web.Pages.AppointmentConfirmation;

[Authorize]
[Route("/AppointmentConfirmationForm/{Key}")]
public partial class AppointmentConfirmationForm
    : ShiftForm<AppointmentConfirmationForm, AppointmentConfirmationDTO>
{
}
