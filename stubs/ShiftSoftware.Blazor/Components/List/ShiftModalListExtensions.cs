// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): opening a component in a MudBlazor
// dialog with parameters that are not strings (ActionButton's `Selected`), as ShiftModal opens its dialogs,
// and waiting until it closes.
using MudBlazor;

namespace ShiftSoftware.ShiftBlazor.Components;

internal static class ShiftModalListExtensions
{
    public static async Task<DialogResult?> Open(this IDialogService dialogService, Type component, Dictionary<string, object?> parameters)
    {
        var dialogParameters = new DialogParameters();

        foreach (var (name, value) in parameters)
            dialogParameters.Add(name, value);

        var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true, CloseOnEscapeKey = true };

        var dialog = await dialogService.ShowAsync(component, null, dialogParameters, options);

        return await dialog.Result;
    }
}
