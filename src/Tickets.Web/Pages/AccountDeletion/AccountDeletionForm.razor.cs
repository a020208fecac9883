/*
 * Code-behind for a Blazor page at /AccountDeletionForm/{Key} that only authorized users can open,
 * built on ShiftForm with this component and AccountDeletionDTO as its type arguments.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using FluentValidation;
using ShiftSoftware.ShiftEntity.Model;
using ShiftSoftware.ShiftBlazor.Components;
using Tickets.Shared.DTOs.AccountDeletion;
using Tickets.Shared.Enums.AccountDeletion;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using MudBlazor;
using CommonBlazor = ShiftSoftware.ShiftBlazor;

using SolsaTo.ActionTrees;


namespace Tickets.Web.Pages.AccountDeletion;

[Route("/AccountDeletionForm/{Key}")]
[Authorize]
public partial class AccountDeletionForm : ShiftForm<AccountDeletionForm, AccountDeletionDTO>
{

    /// <summary>
    /// Blazor's dependency injection sets this through [Inject] after the component is constructed,
    /// so it cannot be read in a constructor.
    /// </summary>
    [Inject] IConfiguration Configuration { get; set; }
}
