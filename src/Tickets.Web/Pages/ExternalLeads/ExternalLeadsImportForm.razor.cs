/*
 * Partial Blazor class for a ShiftForm over ExternalLeadsFileDTO; this part only adds an injected
 * configuration service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using System.Net.Http.Json;
using Tickets.Shared.DTOs.ExternalLeads;
using SolsaTo.ActionTrees;

namespace Tickets.Web.Pages.ExternalLeads;

public partial class ExternalLeadsImportForm : ShiftForm<ExternalLeadsImportForm, ExternalLeadsFileDTO>
{
    /// <summary>
    /// Blazor fills this property after construction, so it is still null inside the constructor.
    /// </summary>
    [Inject]
    private IConfiguration? Configuration { get; set; }
}
