/*
 * Removes an "/Archived" suffix from the form's key and sets Archived to "Archived" when the
 * suffix is found, then hands parameter processing to the base ShiftForm.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Brand;
using Tickets.Shared.DTOs.ServiceReminder;

namespace Tickets.Web.Pages.ServiceReminder
{
    public partial class ServiceReminderForm : ShiftForm<ServiceReminderForm, ServiceReminderDTO>
    {
        [Parameter] public string Archived { get; set; }

        protected override void OnParametersSet()
        {
            if (Key != null && Key.ToString().EndsWith("/Archived"))
            {
                Archived = "Archived";
                // For example, a key of "42/Archived" becomes "42".
                Key = Key.ToString().Replace("/Archived", "");
            }

            // This runs after the suffix is removed, so the base form sees the cleaned key.
            base.OnParametersSet();
        }
    }
}
