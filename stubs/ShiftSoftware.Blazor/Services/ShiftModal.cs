// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): opens a component (a form, usually) in a
// MudBlazor dialog with its key and string parameters, and returns when the dialog closes.
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Enums;

namespace ShiftSoftware.ShiftBlazor.Services;

public class ShiftModal
{
    private readonly IDialogService DialogService;

    public ShiftModal(IDialogService dialogService)
    {
        DialogService = dialogService;
    }

    public Task<DialogResult?> Open<T>(object? key = null, ModalOpenMode mode = ModalOpenMode.Dialog, Dictionary<string, string>? parameters = null)
        => Open(typeof(T), key, mode, parameters);

    /// <summary>
    /// Shows <paramref name="componentType"/> in a dialog, setting its <c>Key</c> parameter to <paramref name="key"/> (when given)
    /// and each of <paramref name="parameters"/> to the parameter of that name. Every open mode opens a dialog.
    /// </summary>
    public Task<DialogResult?> Open(Type componentType, object? key = null, ModalOpenMode mode = ModalOpenMode.Dialog, Dictionary<string, string>? parameters = null)
        => Open(componentType, key, mode, parameters?.ToDictionary(x => x.Key, x => (object?)x.Value));

    /// <summary>Like Open, for parameters that are not strings (ActionButton's <c>Selected</c>).</summary>
    internal async Task<DialogResult?> Open(Type componentType, object? key, ModalOpenMode mode, Dictionary<string, object?>? parameters)
    {
        var dialogParameters = new DialogParameters();

        if (key != null)
            dialogParameters.Add("Key", key);

        foreach (var (name, value) in parameters ?? new())
            dialogParameters.Add(name, value);

        var options = new DialogOptions
        {
            MaxWidth = mode == ModalOpenMode.Popup ? MaxWidth.Small : MaxWidth.Large,
            FullWidth = true,
            CloseOnEscapeKey = true,
        };

        var dialog = await DialogService.ShowAsync(componentType, null, dialogParameters, options);

        return await dialog.Result;
    }
}
