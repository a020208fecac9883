/*
 * Events-tab row for vehicle evaluations; every column comes from TicketEventListDTOBase.
 */
namespace Tickets.Shared.DTOs.VehicleEvaluation;

public class VehicleEvaluationEventListDTO : TicketEventListDTOBase
{
}
