// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): a grid column whose cell is a link
// that opens the row's form (the list's ComponentType with the row's ID) in a dialog.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

public class ButtonColumn<T, TProperty> : PropertyColumn<T, TProperty>
    where T : ShiftEntityListDTO, new()
{
    [CascadingParameter] private ShiftList<T>? ShiftList { get; set; }

    private Func<T, TProperty>? read;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        read = Property.Compile();
        CellTemplate ??= context => builder =>
        {
            var text = read(context.Item)?.ToString();

            if (ShiftList?.ComponentType is not Type component)
            {
                builder.AddContent(0, text);
                return;
            }

            builder.OpenElement(1, "a");
            builder.AddAttribute(2, "class", "form-link");
            builder.AddAttribute(3, "style", "cursor:pointer");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShiftList.OpenDialog(component, context.Item.ID)));
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            builder.AddContent(6, text);
            builder.CloseElement();
        };
    }
}
