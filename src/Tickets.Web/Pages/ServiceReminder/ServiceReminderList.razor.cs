/*
 * Backs a service reminder list page: AssignDate serializes the selected rows' IDs to JSON and
 * opens AssignDateForm as a popup through ShiftList with those keys and a type name. OnFetch
 * rewrites fetched IDs when the Archived parameter equals "Archived".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftBlazor.Enums;
using System.Text.Json;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.ServiceReminder;
using Tickets.Shared.Enums;
using Tickets.Web.Shared;
using SolsaTo.ActionTrees;

namespace Tickets.Web.Pages.ServiceReminder
{
    [Authorize]
    public partial class ServiceReminderList
    {
        public ShiftSoftware.ShiftBlazor.Components.ShiftList<ServiceReminderListDTO> ShiftList { get; set; } = default!;

        [Inject] IConfiguration Configuration { get; set; } = default!;

        [Parameter] public string? RelatedServiceBookingId { get; set; } = null;

        [Parameter] public string? Archived { get; set; } = null;
        async Task AssignDate()
        {
            // With no selection object, keys is null and serializes to the JSON text "null".
            var keys = ShiftList.SelectedItems?.Select(x => x.ID);
            var keysJson = JsonSerializer.Serialize(keys);
            var queryParameters = new Dictionary<string, string>
            {
                { "KeysAsJson", keysJson },
                { "TicketType", nameof(ServiceReminderListDTO) }
            };

            await ShiftList.OpenDialog(typeof(AssignDateForm), null, ShiftSoftware.ShiftBlazor.Enums.ModalOpenMode.Popup, queryParameters);
        }


        void OnFetch(List<ServiceReminderListDTO> data)
        {
            data.ForEach(x =>
            {
                // The comparison is exact and case-sensitive, and a null Archived never matches;
                // for example, ID "12" becomes "12/Archived".
                if (Archived == "Archived")
                    x.ID += "/Archived";
            });
        }
    }
}
