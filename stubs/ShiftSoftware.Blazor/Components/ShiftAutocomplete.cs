// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): a MudAutocomplete over an OData entity set.
// It searches GET {base}/{EntitySet}?$filter=contains(tolower(Name),'x') and Filter's conditions&$top=MaxItems, where base
// is the configuration value named by BaseUrlKey, or the API base; the chosen row is kept in Value.Data.
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

public class ShiftAutocomplete<TEntitySet> : MudAutocomplete<ShiftEntitySelectDTO>
    where TEntitySet : ShiftEntityListDTO
{
    [Parameter] public string EntitySet { get; set; } = "";

    /// <summary>The configuration key whose value is the base URL of <see cref="EntitySet"/>.</summary>
    [Parameter] public string? BaseUrlKey { get; set; }

    /// <summary>Narrows the search, e.g. the teams of the chosen branch's company.</summary>
    [Parameter] public Action<ODataFilterGenerator>? Filter { get; set; }

    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private IConfiguration Configuration { get; set; } = default!;
    [Inject] private SettingManager Settings { get; set; } = default!;
    [Inject] private ODataQuery OData { get; set; } = default!;

    private ShiftEntitySelectDTO? Completing;

    public ShiftAutocomplete()
    {
        SearchFunc = SearchAsync;
        ToStringFunc = x => x?.Text;
        ResetValueOnEmptyText = true;
        DebounceInterval = 300;
    }

    private string BaseUrl => (BaseUrlKey == null ? null : Configuration[BaseUrlKey]) ?? Settings.Configuration.ApiPath;

    private async Task<IEnumerable<ShiftEntitySelectDTO>> SearchAsync(string? text, CancellationToken cancellationToken)
    {
        var filters = new List<string>();

        if (!string.IsNullOrWhiteSpace(text))
            filters.Add($"contains(tolower(Name),{ODataFilter.Literal(text.Trim().ToLower())})");

        if (Filter != null)
        {
            var generator = new ODataFilterGenerator();
            Filter(generator);
            var filter = generator.ToString();
            if (filter != "")
                filters.Add(filter);
        }

        var rows = await GetAsync(string.Join(" and ", filters), MaxItems, cancellationToken);

        return rows.Select(row => new ShiftEntitySelectDTO { Value = row.ID ?? "", Text = NameOf(row), Data = row });
    }

    /// <summary>A value that came from the server carries no row: fetch it, so that Filter callbacks can read Value.Data.</summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (Value is { Data: null } selected && !string.IsNullOrEmpty(selected.Value) && selected != Completing)
        {
            Completing = selected;
            var row = (await GetAsync($"ID eq {ODataFilter.Literal(selected.Value)}", 1, default)).FirstOrDefault();

            if (row != null)
            {
                selected.Data = row;
                selected.Text ??= NameOf(row);
            }
        }
    }

    private async Task<List<TEntitySet>> GetAsync(string filter, int? top, CancellationToken cancellationToken)
    {
        var url = OData.CreateQuery(EntitySet, filter, top: top, baseUrl: BaseUrl);
        var result = await Http.GetFromJsonAsync<ODataResult<TEntitySet>>(url, cancellationToken);
        return result?.Value ?? new();
    }

    private static string? NameOf(TEntitySet row) => typeof(TEntitySet).GetProperty("Name")?.GetValue(row)?.ToString();
}
