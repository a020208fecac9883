// Stand-in for MudExtensions (no registry here serves it): the pages' text field is MudBlazor's own; every parameter
// they pass (Label, For, Value, Lines, InputType, Disabled, ReadOnly, Required) is MudTextField's.
using MudBlazor;

namespace MudExtensions;

public class MudTextFieldExtended<T> : MudTextField<T>
{
}
