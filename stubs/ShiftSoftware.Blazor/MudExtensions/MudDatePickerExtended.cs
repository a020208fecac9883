// Stand-in for MudExtensions (no registry here serves it): the pages' date picker is MudBlazor's own; every parameter
// they pass (Label, For, Date, DateChanged) is MudDatePicker's.
using MudBlazor;

namespace MudExtensions;

public class MudDatePickerExtended : MudDatePicker
{
}
