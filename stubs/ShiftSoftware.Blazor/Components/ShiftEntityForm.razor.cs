// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): what ShiftEntityForm does with the wire contract:
// GET {Action}/{Key} to load, POST {Action} to create (or to any Action with a '/'), PUT {Action}/{Key} to update,
// DELETE {Action}/{Key} to delete; validation by Validator (FluentValidation) or the DTO's data annotations.
using System.Net.Http.Json;
using System.Text.Json;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftEntity.Core.Extensions;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

public partial class ShiftEntityForm<T>
{
    /// <summary>The endpoint under the API base, e.g. "CSI" or "CSI/UpdateLastCalled".</summary>
    [Parameter] public string Action { get; set; } = "";
    [Parameter] public string? Title { get; set; }
    [Parameter] public ShiftSoftware.TypeAuth.Core.Actions.Action? TypeAuthAction { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public T Value { get; set; } = new();
    [Parameter] public EventCallback<T> ValueChanged { get; set; }
    [Parameter] public FormModes Mode { get; set; }
    [Parameter] public EventCallback<FormModes> ModeChanged { get; set; }
    [Parameter] public object? Key { get; set; }
    [Parameter] public EventCallback<object?> KeyChanged { get; set; }

    /// <summary>What happens after a save: by default the form shows the saved item; the close actions close the dialog.</summary>
    [Parameter] public FormOnSaveAction? OnSaveAction { get; set; }
    [Parameter] public IValidator? Validator { get; set; }
    [Parameter] public string? SubmitText { get; set; }
    [Parameter] public bool HideEdit { get; set; }
    [Parameter] public bool HideDelete { get; set; }
    /// <summary>Called when Save is pressed, before validation; ShouldPreventDefault stops the save.</summary>
    [Parameter] public EventCallback<ShiftEvent> ValidationPreprocess { get; set; }
    /// <summary>Called when the item is valid, before it is sent; ShouldPreventDefault stops the save.</summary>
    [Parameter] public EventCallback<ShiftEvent> ValidationSuccessCallback { get; set; }

    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private SettingManager Settings { get; set; } = default!;
    [Inject] private MessageService Message { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;

    private MudForm? Form;
    private List<string> Errors = new();
    private bool Busy;
    private bool Initialized;
    private string? LoadedKey;

    private bool HasKey => !string.IsNullOrEmpty(LoadedKey);

    protected override async Task OnParametersSetAsync()
    {
        var key = Key?.ToString();

        if (Initialized && key == LoadedKey)
            return;

        Initialized = true;
        LoadedKey = key;

        if (string.IsNullOrEmpty(key))
        {
            await SetModeAsync(FormModes.Create);
        }
        else
        {
            if (Mode == FormModes.Create)
                await SetModeAsync(FormModes.View);

            await LoadAsync();
        }
    }

    private async Task LoadAsync()
    {
        using var response = await SendAsync(() => Http.GetAsync(ItemUrl()));

        if (response != null && await ReadItemAsync(response) is T item)
            await SetValueAsync(item);
    }

    private async Task EditAsync() => await SetModeAsync(FormModes.Edit);

    private async Task CancelAsync()
    {
        Errors.Clear();

        if (Mode == FormModes.Create)
        {
            MudDialog?.Cancel();
            return;
        }

        await SetModeAsync(FormModes.View);
        await LoadAsync();
    }

    private async Task SaveAsync()
    {
        var preprocess = new ShiftEvent();
        await ValidationPreprocess.InvokeAsync(preprocess);
        if (preprocess.ShouldPreventDefault)
            return;

        if (!await ValidateAsync())
            return;

        var success = new ShiftEvent();
        await ValidationSuccessCallback.InvokeAsync(success);
        if (success.ShouldPreventDefault)
            return;

        var post = Mode == FormModes.Create || Action.Contains('/');
        using var response = await SendAsync(() => post
            ? Http.PostAsJsonAsync(Settings.Configuration.ApiPath.AddUrlPath(Action), Value)
            : Http.PutAsJsonAsync(ItemUrl(), Value));

        if (response == null)
            return;

        var saved = await ReadItemAsync(response);
        Message.Success($"{Title} saved");

        if (MudDialog != null && OnSaveAction is FormOnSaveAction.CloseFormOnSave or FormOnSaveAction.CreateOrUpdateAndClose)
        {
            MudDialog.Close(DialogResult.Ok(saved ?? Value));
            return;
        }

        if (saved != null)
            await SetValueAsync(saved);

        if (Mode == FormModes.Create && saved is ShiftEntityViewAndUpsertDTO { ID: not null and not "" } dto)
        {
            LoadedKey = dto.ID;
            Key = dto.ID;
            await KeyChanged.InvokeAsync(dto.ID);
        }

        await SetModeAsync(FormModes.View);
    }

    private async Task DeleteAsync()
    {
        var confirmed = await DialogService.ShowMessageBox("Delete", $"Delete this {Title}?", yesText: "Delete", cancelText: "Cancel");
        if (confirmed != true)
            return;

        using var response = await SendAsync(() => Http.DeleteAsync(ItemUrl()));
        if (response == null)
            return;

        Message.Success($"{Title} deleted");

        if (MudDialog != null)
            MudDialog.Close(DialogResult.Ok(Value));
        else
            await JS.InvokeVoidAsync("history.back");
    }

    /// <summary>
    /// Validates the fields (MudForm shows their messages); when they pass, validates the whole item, showing above
    /// the form the errors of what no field shows.
    /// </summary>
    private async Task<bool> ValidateAsync()
    {
        Errors.Clear();

        if (Form != null)
        {
            await Form.Validate();
            if (!Form.IsValid)
                return false;
        }

        if (Validator != null)
        {
            var result = await Validator.ValidateAsync(new ValidationContext<object>(Value));
            Errors = result.Errors.Select(x => x.ErrorMessage).Distinct().ToList();
        }
        else
        {
            var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(Value, new(Value), results, true);
            Errors = results.Select(x => x.ErrorMessage ?? "").Distinct().ToList();
        }

        return Errors.Count == 0;
    }

    /// <summary>MudForm's per-field validation: the Validator's rules for the one property a field is bound to.</summary>
    private async Task<IEnumerable<string>> ValidatePropertyAsync(object model, string propertyName)
    {
        var context = ValidationContext<object>.CreateWithOptions(model, options => options.IncludeProperties(propertyName));
        var result = await Validator!.ValidateAsync(context);
        return result.Errors.Select(x => x.ErrorMessage);
    }

    private string ItemUrl() => Settings.Configuration.ApiPath.AddUrlPath(Action, Uri.EscapeDataString(LoadedKey ?? ""));

    private async Task SetModeAsync(FormModes mode)
    {
        Mode = mode;
        await ModeChanged.InvokeAsync(mode);
    }

    private async Task SetValueAsync(T item)
    {
        Value = item;
        await ValueChanged.InvokeAsync(item);
    }

    /// <summary>Sends a request; on a failure shows the server's message (plain text or {"message": ...}) and returns null.</summary>
    private async Task<HttpResponseMessage?> SendAsync(Func<Task<HttpResponseMessage>> send)
    {
        Busy = true;
        StateHasChanged();

        try
        {
            var response = await send();

            if (response.IsSuccessStatusCode)
                return response;

            Message.Error(await ErrorMessageAsync(response));
            response.Dispose();
        }
        catch (HttpRequestException e)
        {
            Message.Error(e.Message);
        }
        finally
        {
            Busy = false;
        }

        return null;
    }

    private static async Task<string> ErrorMessageAsync(HttpResponseMessage response)
    {
        var body = await response.Content.ReadAsStringAsync();

        try
        {
            using var json = JsonDocument.Parse(body);
            if (json.RootElement.ValueKind == JsonValueKind.Object && json.RootElement.TryGetProperty("message", out var message))
                return message.ToString();
        }
        catch (JsonException)
        {
        }

        return string.IsNullOrWhiteSpace(body) ? $"{(int)response.StatusCode} {response.ReasonPhrase}" : body;
    }

    /// <summary>The item in a response's body, or null when the body holds none (e.g. an action's plain answer).</summary>
    private static async Task<T?> ReadItemAsync(HttpResponseMessage response)
    {
        try
        {
            return await response.Content.ReadFromJsonAsync<T>();
        }
        catch (Exception e) when (e is JsonException or NotSupportedException)
        {
            return null;
        }
    }
}
