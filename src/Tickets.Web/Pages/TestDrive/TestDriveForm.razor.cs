/*
 * Form page at /TestDriveForm with an optional key, built on ShiftForm over TestDriveDTO,
 * supplying a callback that narrows an OData query to the company of the form's selected branch.
 */
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.TypeAuth.Core;
using ShiftSoftware.ShiftIdentity.Blazor;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using ShiftSoftware.ShiftBlazor.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using MudBlazor;
using Tickets.Shared.DTOs.TestDrive;
using SolsaTo.Models.Enums;

namespace Tickets.Web.Pages.TestDrive
{
    [Route("/TestDriveForm/{Key?}")]
    public partial class TestDriveForm:ShiftForm<TestDriveForm, TestDriveDTO>
    {
        /// <summary>
        /// Fills the given filter in place rather than returning one, so the caller's filter object
        /// carries the result.
        /// </summary>
        private void FilterByBranchCompany(ODataFilter f)
        {
            f.Field = "CompanyId";
            // Null when no branch is chosen or its Data isn't a CompanyBranchListDTO, because both
            // the ?. access and the as cast yield null.
            f.Value = (TheItem.CompanyBranch?.Data as CompanyBranchListDTO)?.CompanyId;
        }
    }
}
