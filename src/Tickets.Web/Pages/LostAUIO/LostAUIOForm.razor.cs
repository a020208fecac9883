/*
 * Declares an authorized Blazor page, routed at /LostAUIOForm with an optional Key segment, that
 * builds on the ShiftForm base for LostAUIODTO and receives the application configuration by
 * injection.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using Tickets.Shared.DTOs.LostAUIO;
using SolsaTo.ActionTrees;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.LostAUIO
{
    [Route("/LostAUIOForm/{Key?}")]
    [Authorize]
    public partial class LostAUIOForm : ShiftForm<LostAUIOForm, LostAUIODTO>
    {
        /// <summary>
        /// Blazor sets injected properties after the component is constructed, so Configuration is
        /// still null inside a constructor and can only be read from lifecycle methods onward.
        /// </summary>
        [Inject]
        IConfiguration Configuration { get; set; }
    }
}
