/*
 * Renders an authorized test page for looking up a vehicle by VIN and stepping through a claim and
 * redeem flow handled by two custom web elements. The C# side only lays out static markup, and all
 * interaction is in browser script. The Search button passes the VIN input's value to the claim
 * element. When a claim starts, its details are handed to the redeem element, whose scanner
 * handler then closes the redeem view and completes the claim. OpenForm opens any component as a
 * modal dialog through the injected modal service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using System.Net.Http;

namespace Tickets.Web.Pages;

[Route("/instant-service-test")]
[Authorize]
public class InstantServiceTest : ComponentBase
{
    [Inject] private ShiftModal ShiftModal { get; set; }
    [Inject] private ODataQuery OData { get; set; }
    [Inject] private HttpClient Http { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Row", (object)true);
        __builder.AddComponentParameter(2, "Justify", (object?)new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center));
        __builder.AddComponentParameter(3, "AlignItems", (object?)new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center));
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The button uses a plain onclick attribute rather than a Blazor event, so clicking it
            // calls the global vinLookup script function and no C# method. The ids vin,
            // dynamic-claim and dynamic-redeem must match the getElementById calls in the script
            // that follows. The claim element is flagged with is-dev and given its own base-url.
            __builder2.AddMarkupContent(5, "<div style=\"width: 100%\"><h1 style=\"font-size: 36px; margin-bottom:40px; margin-top: 150px; font-weight: bolder; text-align:center;\">Instant Service</h1>\n        <input autocomplete=\"off\" spellcheck=\"false\" id=\"vin\" autofocus=\"autofocus\" style=\"width:100%; text-align:center; font-weight:bold; font-size: 24px; background-color:white; border: 1px solid #dedede;\">\n        <div style=\"margin-top:40px; margin-bottom:40px; text-align:center;\"><button type=\"button\" onclick=\"vinLookup(document.getElementById(\'vin\').value)\" style=\"background: black; color:white; outline:none; border:none; padding:10px 20px; border-radius:5px;\"><i class=\"fa fa-search\" style=\"font-size: 18px;\"></i>\n                <span class=\"mr5\">Search</span></button></div>\n\n        <dynamic-redeem id=\"dynamic-redeem\"></dynamic-redeem>\n        <dynamic-claim is-dev=\"true\" base-url=\"http://localhost:7174/api/secure-vehicle-lookup-test/\" id=\"dynamic-claim\"></dynamic-claim></div>\n    <script type=\"module\" src=\"/js/shift-components/shift-components.esm.js\"></script>\n\n    ");
            // onClaimStarted copies the VIN, the started item and the earlier items onto the
            // redeem element, the earlier items becoming its canceledItems. handleScanner logs the
            // scanned code and waits 500 ms, then calls quite() on the redeem element and
            // completeClaim() on the claim element, in that order.
            __builder2.AddMarkupContent(6, "<script>\n        var dynamicClaim = document.getElementById(\'dynamic-claim\');\n        var dynamicRedeem = document.getElementById(\'dynamic-redeem\');\n        dynamicClaim.onClaimStarted = async (item, oldItems, vin) => {\n            dynamicRedeem.vin = vin;\n            dynamicRedeem.item = item;\n            dynamicRedeem.canceledItems = oldItems;\n        };\n        dynamicRedeem.handleScanner = async code => {\n            console.log(code);\n            await new Promise(r => setTimeout(r, 500));\n            dynamicRedeem.quite();\n            dynamicClaim.completeClaim();\n        };\n        function vinLookup(vin) {\n            dynamicClaim.vin = vin;\n        }\n    </script>");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(7, "\n\n");
        __builder.AddMarkupContent(8, "<style>\n    .clock {\n        border-left: 4px solid red;\n        padding: 8px 10px;\n        text-align: center;\n        display: inline-block;\n    }\n\n    .week-name {\n        font-size: 64px;\n        font-weight: bold;\n    }\n\n    .date {\n        font-size: 32px;\n    }\n</style>");
    }

    private DateTime Date = DateTime.Now;


    public void OpenForm<T>(string id) where T : ComponentBase => ShiftModal.Open<T>(id, ModalOpenMode.Dialog);
}
