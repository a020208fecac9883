// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): ShiftList's parameters and its work —
// the server data of the grid (paging, sorting, the filters panel's filters as OData), CSV export of every filtered row,
// selection and dialogs.
using System.Globalization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftBlazor.Utils;

namespace ShiftSoftware.ShiftBlazor.Components;

public partial class ShiftList<T>
{
    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private ODataQuery ODataQuery { get; set; } = default!;
    [Inject] private ShiftModal ShiftModal { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>The list endpoint, e.g. "CSI" for GET {api}/CSI.</summary>
    [Parameter] public string EntitySet { get; set; } = default!;
    [Parameter] public string? Title { get; set; }
    /// <summary>The form that Add and a row's ID open.</summary>
    [Parameter] public Type? ComponentType { get; set; }
    /// <summary>Accepted as the pages pass it; the signed-in user of the sign-in stand-in may do everything.</summary>
    [Parameter] public ShiftSoftware.TypeAuth.Core.Actions.Action? TypeAuthAction { get; set; }
    [Parameter] public RenderFragment? ToolbarStartTemplate { get; set; }
    /// <summary>The columns.</summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public bool EnableSelection { get; set; }
    [Parameter] public bool EnableExport { get; set; }
    [Parameter] public bool DisableAdd { get; set; }
    [Parameter] public bool DisableActionColumn { get; set; }
    /// <summary>Accepted as the pages pass it; the stand-in has no "show deleted rows" filter to hide.</summary>
    [Parameter] public bool DisableDeleteFilter { get; set; }
    [Parameter] public bool ShowIDColumn { get; set; } = true;
    [Parameter] public int PageSize { get; set; } = 10;
    [Parameter] public bool Dense { get; set; }
    [Parameter] public string? Height { get; set; }
    /// <summary>Called with each fetched page before the grid shows it.</summary>
    [Parameter] public Action<List<T>>? OnFetch { get; set; }

    public MudDataGrid<T> DataGrid { get; private set; } = default!;

    public HashSet<T> SelectedItems { get; private set; } = new(SameID);

    /// <summary>The $filter of the rows shown (fixed and column filters).</summary>
    internal string? CurrentFilter { get; private set; }

    internal List<ODataFilter> FixedFilters { get; } = new();

    internal List<IForeignColumn<T>> ForeignColumns { get; } = new();

    private string? CsvUrl;

    /// <summary>The entity set whose rows the grid holds.</summary>
    private string? LoadedEntitySet;

    private static readonly IEqualityComparer<T> SameID = EqualityComparer<T>.Create((a, b) => a?.ID == b?.ID, x => x.ID?.GetHashCode() ?? 0);

    /// <summary>MudBlazor's filter operators as OData operators.</summary>
    private static readonly Dictionary<string, ODataOperator> Operators = new()
    {
        [FilterOperator.String.Contains] = ODataOperator.Contains,
        [FilterOperator.String.NotContains] = ODataOperator.NotContains,
        [FilterOperator.String.Equal] = ODataOperator.Equal,
        [FilterOperator.String.NotEqual] = ODataOperator.NotEqual,
        [FilterOperator.String.StartsWith] = ODataOperator.StartsWith,
        [FilterOperator.String.EndsWith] = ODataOperator.EndsWith,
        [FilterOperator.String.Empty] = ODataOperator.IsEmpty,
        [FilterOperator.String.NotEmpty] = ODataOperator.IsNotEmpty,
        [FilterOperator.Number.Equal] = ODataOperator.Equal,
        [FilterOperator.Number.NotEqual] = ODataOperator.NotEqual,
        [FilterOperator.Number.GreaterThan] = ODataOperator.GreaterThan,
        [FilterOperator.Number.GreaterThanOrEqual] = ODataOperator.GreaterThanOrEqual,
        [FilterOperator.Number.LessThan] = ODataOperator.LessThan,
        [FilterOperator.Number.LessThanOrEqual] = ODataOperator.LessThanOrEqual,
        [FilterOperator.Enum.Is] = ODataOperator.Equal,
        [FilterOperator.Enum.IsNot] = ODataOperator.NotEqual,
        [FilterOperator.DateTime.After] = ODataOperator.GreaterThan,
        [FilterOperator.DateTime.OnOrAfter] = ODataOperator.GreaterThanOrEqual,
        [FilterOperator.DateTime.Before] = ODataOperator.LessThan,
        [FilterOperator.DateTime.OnOrBefore] = ODataOperator.LessThanOrEqual,
    };

    private async Task<GridData<T>> LoadDataAsync(GridState<T> state)
    {
        try
        {
            var filters = FixedFilters.Select(x => x.ToString()).ToList();

            foreach (var definition in state.FilterDefinitions)
            {
                var filter = await ColumnFilterAsync(definition);
                if (filter != null)
                    filters.Add(filter);
            }

            CurrentFilter = filters.Count == 0 ? null : string.Join(" and ", filters.Select(x => $"({x})"));

            var orderBy = string.Join(",", state.SortDefinitions
                .OrderBy(x => x.Index)
                .Select(x => FieldName(x.SortBy) + (x.Descending ? " desc" : "")));

            var url = ODataQuery.CreateQuery(EntitySet, CurrentFilter, orderBy, state.Page * state.PageSize, state.PageSize, count: true);
            var result = await Http.GetFromJsonAsync<ODataResult<T>>(url) ?? new();

            OnFetch?.Invoke(result.Value);
            await Task.WhenAll(ForeignColumns.Select(x => x.LoadNamesAsync(result.Value)));
            CsvUrl = EnableExport ? await CsvDataUrlAsync(orderBy) : null;

            return new GridData<T> { Items = result.Value, TotalItems = (int)result.Count };
        }
        catch (HttpRequestException e)
        {
            Snackbar.Add($"{Title ?? EntitySet}: {e.Message}", Severity.Error);
            CsvUrl = null;

            return new GridData<T> { Items = [], TotalItems = 0 };
        }
    }

    /// <summary>A page that hands the same list another entity set (the Service Reminder archive) gets its rows from page 1.</summary>
    protected override async Task OnParametersSetAsync()
    {
        if (LoadedEntitySet != null && LoadedEntitySet != EntitySet)
        {
            if (DataGrid.CurrentPage > 0)
                DataGrid.NavigateTo(Page.First);
            else
                await DataGrid.ReloadServerData();
        }

        LoadedEntitySet = EntitySet;
    }

    /// <summary>A grid column filter as an OData condition; null when it has no value yet.</summary>
    private async Task<string?> ColumnFilterAsync(IFilterDefinition<T> definition)
    {
        if (definition.Column == null || definition.Operator == null || !Operators.TryGetValue(definition.Operator, out var op))
            return null;

        if (definition.Value == null && op != ODataOperator.IsEmpty && op != ODataOperator.IsNotEmpty)
            return null;

        if (definition.Column is IForeignColumn<T> foreign)
            return await foreign.FilterAsync(op, definition.Value);

        return new ODataFilter { Field = FieldName(definition.Column.PropertyName), Operator = op, Value = definition.Value }.ToString();
    }

    /// <summary>The OData field a column sorts and filters on, read from the column's Property expression when it has one.</summary>
    private string FieldName(string? propertyName)
    {
        var column = DataGrid.RenderedColumns.FirstOrDefault(x => x.PropertyName == propertyName);

        return column?.GetType().GetProperty("Property")?.GetValue(column) is LambdaExpression property
            ? ODataFilter.FieldName(property)
            : ODataFilter.FieldName(propertyName ?? "");
    }

    private void OnSelectedItemsChanged(HashSet<T> items)
    {
        SelectedItems = items;
    }

    /// <summary>Opens <paramref name="component"/> (with its key and string parameters) in a dialog and reloads the grid after it closes.</summary>
    public async Task OpenDialog(Type component, object? key = null, ModalOpenMode mode = ModalOpenMode.Dialog, Dictionary<string, string>? queryParameters = null)
    {
        await ShiftModal.Open(component, key, mode, queryParameters);
        await DataGrid.ReloadServerData();
    }

    /// <summary>Like OpenDialog, for parameters that are not strings (ActionButton's <c>Selected</c>).</summary>
    internal async Task OpenDialogWith(Type component, Dictionary<string, object?> parameters)
    {
        await ShiftModal.Open(component, null, ModalOpenMode.Dialog, parameters);
        await DataGrid.ReloadServerData();
    }

    /// <summary>Renders the grid again, e.g. after a caller changed <see cref="SelectedItems"/>.</summary>
    public void GridStateHasChanged()
    {
        StateHasChanged();
    }

    /// <summary>Every row of the current filter, in the current order, as a CSV file: a data: URL the Export button downloads.</summary>
    private async Task<string> CsvDataUrlAsync(string orderBy)
    {
        var items = (await Http.GetFromJsonAsync<ODataResult<T>>(ODataQuery.CreateQuery(EntitySet, CurrentFilter, orderBy)))?.Value ?? [];
        await Task.WhenAll(ForeignColumns.Select(x => x.LoadNamesAsync(items)));

        var columns = DataGrid.RenderedColumns
            .Where(x => !x.Hidden)
            .Select(x => (Title: x.Title ?? x.PropertyName, Read: CsvValue(x)))
            .Where(x => x.Read != null)
            .ToList();

        var csv = new StringBuilder();
        csv.AppendLine(string.Join(",", columns.Select(x => CsvField(x.Title))));
        foreach (var item in items)
            csv.AppendLine(string.Join(",", columns.Select(x => CsvField(x.Read!(item)))));

        return "data:text/csv;charset=utf-8,%EF%BB%BF" + Uri.EscapeDataString(csv.ToString());
    }

    private static Func<T, string?>? CsvValue(Column<T> column)
    {
        if (column is IForeignColumn<T> foreign)
            return foreign.NameOf;

        if (column.GetType().GetProperty("Property")?.GetValue(column) is not LambdaExpression property)
            return null;

        var read = property.Compile();
        var format = column.GetType().GetProperty("Format")?.GetValue(column) as string;

        return item => read.DynamicInvoke(item) switch
        {
            null => null,
            IFormattable value when format != null => value.ToString(format, CultureInfo.CurrentCulture),
            var value => value.ToString(),
        };
    }

    private static string CsvField(string? value)
    {
        value ??= "";
        return value.IndexOfAny([',', '"', '\n', '\r']) < 0 ? value : $"\"{value.Replace("\"", "\"\"")}\"";
    }
}
