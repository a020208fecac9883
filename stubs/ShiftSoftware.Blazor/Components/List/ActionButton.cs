// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): a toolbar button of a ShiftList that
// opens its component with the list's selection as the component's `Selected` (SelectStateDTO<T>) parameter.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

public class ActionButton<T> : ComponentBase
    where T : ShiftEntityListDTO, new()
{
    [CascadingParameter] private ShiftList<T>? ShiftList { get; set; }

    [Parameter] public Type? ComponentType { get; set; }
    /// <summary>Accepted as the pages pass it; the opened component posts to its own endpoint.</summary>
    [Parameter] public string? Action { get; set; }
    [Parameter] public Color Color { get; set; } = Color.Default;
    [Parameter] public Variant Variant { get; set; } = Variant.Text;
    [Parameter] public Size Size { get; set; } = Size.Medium;
    [Parameter] public string? StartIcon { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Color", Color);
        builder.AddComponentParameter(2, "Variant", Variant);
        builder.AddComponentParameter(3, "Size", Size);
        builder.AddComponentParameter(4, "StartIcon", StartIcon);
        builder.AddComponentParameter(5, "Disabled", ComponentType == null || !(ShiftList?.SelectedItems.Count > 0));
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAsync));
        builder.AddComponentParameter(7, "ChildContent", ChildContent);
        builder.CloseComponent();
    }

    private async Task OpenAsync()
    {
        if (ShiftList == null || ComponentType == null)
            return;

        var selected = new SelectStateDTO<T> { Items = ShiftList.SelectedItems.ToList(), Filter = ShiftList.CurrentFilter };

        await ShiftList.OpenDialogWith(ComponentType, new Dictionary<string, object?> { ["Selected"] = selected });

        ShiftList.SelectedItems.Clear();
        ShiftList.GridStateHasChanged();
    }
}
