/*
 * Blazor page routed at /VehicleEvaluationList, open only to authorized users, holding a vehicle
 * evaluation list component and injected configuration.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using Tickets.Shared.DTOs.VehicleEvaluation;

namespace Tickets.Web.Pages.VehicleEvaluation;

[Route("/VehicleEvaluationList")]
[Authorize]
public partial class VehicleEvaluationList : ComponentBase
{
    public ShiftList<VehicleEvaluationListDTO>? ShiftList { get; set; }
    /// <summary>
    /// Blazor's injection sets this after construction; null! only silences the nullable warning.
    /// </summary>
    [Inject] IConfiguration Configuration { get; set; } = null!;
}
