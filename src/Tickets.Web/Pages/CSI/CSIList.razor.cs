/*
 * Declares a CSI list component, restricted by the Authorize attribute, that holds a ShiftList of
 * CSIListDTO rows and injected configuration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.DTOs.CSI;
using SolsaTo.ActionTrees;
using Tickets.Web.Shared;

namespace Tickets.Web.Pages.CSI
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public partial class CSIList
    {
        public ShiftList<CSIListDTO>? ShiftList { get; set; }

        /// <summary>
        /// Blazor's dependency injection fills this property when the component is created.
        /// </summary>
        [Inject]
        IConfiguration Configuration { get; set; }
    }
}
