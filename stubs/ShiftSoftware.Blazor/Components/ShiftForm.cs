// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the base class of the pages' forms. It holds
// what a form page binds to its ShiftEntityForm: the item, the mode and the key (set by the route or by ShiftModal).
using Microsoft.AspNetCore.Components;
using ShiftSoftware.ShiftBlazor.Enums;

namespace ShiftSoftware.ShiftBlazor.Components;

public class ShiftForm<TComponent, T> : ComponentBase
    where TComponent : ComponentBase
    where T : class, new()
{
    [Parameter]
    public object? Key { get; set; }

    public FormModes Mode { get; set; }

    public T TheItem { get; set; } = new();

    public ShiftEntityForm<T>? FormContainer { get; set; }
}
