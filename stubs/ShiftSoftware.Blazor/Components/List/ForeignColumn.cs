// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): a grid column holding the key of a
// foreign row (company, branch, user…) that shows the foreign row's Name, fetched from its entity set.
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

internal interface IForeignColumn<T>
{
    /// <summary>Fetches the names of the foreign rows that <paramref name="items"/> point at and are not known yet.</summary>
    Task LoadNamesAsync(IEnumerable<T> items);

    string? NameOf(T item);

    /// <summary>A filter on the foreign row's Name as a condition on this column's key: <c>CompanyID in ('1','3')</c>.</summary>
    Task<string> FilterAsync(ODataOperator op, object? value);
}

public class ForeignColumn<T, TProperty, TEntity> : PropertyColumn<T, TProperty>, IForeignColumn<T>
    where T : ShiftEntityListDTO, new()
{
    [CascadingParameter] private ShiftList<T>? ShiftList { get; set; }

    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private ODataQuery ODataQuery { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>The foreign rows' list endpoint, e.g. "IdentityCompany".</summary>
    [Parameter] public string EntitySet { get; set; } = default!;

    /// <summary>The absolute base URL of <see cref="EntitySet"/>; the API base when null.</summary>
    [Parameter] public string? BaseUrl { get; set; }

    private readonly Dictionary<string, string?> Names = new();

    private Func<T, TProperty>? read;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        ShiftList?.ForeignColumns.Add(this);
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        read = Property.Compile();
        CellTemplate ??= context => builder => builder.AddContent(0, NameOf(context.Item));
    }

    public string? NameOf(T item)
    {
        var key = Key(item);
        return key != null && Names.TryGetValue(key, out var name) ? name : null;
    }

    public async Task LoadNamesAsync(IEnumerable<T> items)
    {
        var keys = items.Select(Key).Where(x => !string.IsNullOrEmpty(x) && !Names.ContainsKey(x)).Distinct().ToList();
        if (keys.Count == 0)
            return;

        try
        {
            await FetchAsync(new ODataFilter { Field = "ID", Operator = ODataOperator.In, Value = keys });
        }
        catch (HttpRequestException e)
        {
            Snackbar.Add($"{Title ?? EntitySet}: {e.Message}", Severity.Warning);
        }
    }

    public async Task<string> FilterAsync(ODataOperator op, object? value)
    {
        var field = ODataFilter.FieldName(Property);

        if (op == ODataOperator.IsEmpty || op == ODataOperator.IsNotEmpty)
            return new ODataFilter { Field = field, Operator = op }.ToString();

        var keys = await FetchAsync(new ODataFilter { Field = "Name", Operator = op, Value = value });

        return keys.Count == 0 ? "false" : new ODataFilter { Field = field, Operator = ODataOperator.In, Value = keys }.ToString();
    }

    /// <summary>Fetches the foreign rows that match <paramref name="filter"/>, remembers their names and returns their keys.</summary>
    private async Task<List<string>> FetchAsync(ODataFilter filter)
    {
        var url = ODataQuery.CreateQuery(EntitySet, filter.ToString(), baseUrl: BaseUrl);
        var result = await Http.GetFromJsonAsync<ODataResult<TEntity>>(url);

        var id = typeof(TEntity).GetProperty("ID");
        var name = typeof(TEntity).GetProperty("Name");
        var keys = new List<string>();

        foreach (var row in result?.Value ?? [])
        {
            var key = id?.GetValue(row)?.ToString();
            if (key == null)
                continue;

            Names[key] = name?.GetValue(row)?.ToString();
            keys.Add(key);
        }

        return keys;
    }

    private string? Key(T item) => item == null || read == null ? null : read(item)?.ToString();
}
