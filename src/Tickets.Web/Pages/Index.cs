/*
 * Renders the authorized root page as a row stack holding a clock card, with the weekday name
 * above the full date, followed by a style block for that card. The date comes from a field that
 * is read once, when the component instance is created, and nothing here assigns it again, so the
 * card stays on that date while the page stays open. OpenForm opens any component as a modal
 * dialog through the injected modal service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using System.Net.Http;

namespace Tickets.Web.Pages;

[Route("/")]
[Authorize]
public class Index : ComponentBase
{
    [Inject] private ShiftModal ShiftModal { get; set; }
    [Inject] private ODataQuery OData { get; set; }
    [Inject] private HttpClient Http { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Reverse flips the row's direction, so with SpaceBetween the single clock card sits at
        // the opposite end from where a normal row would put it.
        __builder.OpenComponent<global::MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Row", (object)true);
        __builder.AddComponentParameter(2, "Justify", (object?)new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.SpaceBetween));
        __builder.AddComponentParameter(3, "AlignItems", (object?)new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Start));
        __builder.AddComponentParameter(4, "Reverse", (object)true);
        __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "clock");
            __builder2.OpenElement(8, "div");
            __builder2.AddAttribute(9, "class", "week-name");
            // Both formats use the current culture. "dddd" gives the full weekday name, and "d
            // MMMM yyyy" gives the day without a leading zero, the full month name and a
            // four-digit year.
            __builder2.AddContent(10, Date.ToString("dddd"));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(11, "\n\n        ");
            __builder2.OpenElement(12, "div");
            __builder2.AddAttribute(13, "class", "date");
            __builder2.AddContent(14, Date.ToString("d MMMM yyyy"));
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(15, "\n\n");
        // A style element in the rendered markup is not scoped to this component, so the clock,
        // week-name and date classes apply to any element on the page that uses them while this
        // page is shown.
        __builder.AddMarkupContent(16, "<style>\n    .clock {\n        border-left: 4px solid red;\n        padding: 8px 10px;\n        text-align: center;\n        display: inline-block;\n    }\n\n    .week-name {\n        font-size: 64px;\n        font-weight: bold;\n    }\n\n    .date {\n        font-size: 32px;\n    }\n</style>");
    }

    private DateTime Date = DateTime.Now;


    public void OpenForm<T>(string id) where T : ComponentBase => ShiftModal.Open<T>(id, ModalOpenMode.Dialog);
}
