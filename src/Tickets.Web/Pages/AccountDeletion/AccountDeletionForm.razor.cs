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
using ShiftSoftware.ShiftBlazor.Components.Tables.ODataTable;
using Tickets.Web.Shared.Table;
using MudBlazor;
using CommonBlazor = ShiftSoftware.ShiftBlazor;

using SolsaTo.ActionTrees;
using SolsaTo.Models.Services;
using SolsaTo.Models.PaymentInvoices;
using SolsaTo.Models.InventoryVehicleColour;
using SolsaTo.Models.PriceInquiry;
using SolsaTo.Models.InventorySaleOrders;
using SolsaTo.Models.Ticket;
using SolsaTo.Models.Bale;
using SolsaTo.Models.RecallCampaign;
using SolsaTo.Models.Appointment;
using SolsaTo.Models.BodyShop;
using SolsaTo.Models.Matching;
using SolsaTo.Models.ServiceBooking;
using SolsaTo.Models.Location;
using SolsaTo.Models.Contact;
using SolsaTo.Models.AccountDeletion;
using SolsaTo.Models.Service;
using SolsaTo.Models.Vehicles;
using SolsaTo.Models.ServiceCenterRatings;


namespace Tickets.Web.Pages.AccountDeletion;

[Route("/AccountDeletionForm/{Key}")]
[Authorize]
public partial class AccountDeletionForm : ShiftForm<AccountDeletionForm, AccountDeletionDTO>
{

    [Inject] IConfiguration Configuration { get; set; }
}
