// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): a fixed condition that the
// enclosing ShiftList adds to every request, e.g. the Events tab's TicketID eq '<the ticket>'.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Utils;
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftBlazor.Components;

public class FilterComponent<T, TProperty> : ComponentBase
    where T : ShiftEntityListDTO, new()
{
    [CascadingParameter] private ShiftList<T>? ShiftList { get; set; }

    [Parameter] public Expression<Func<T, TProperty>> Property { get; set; } = default!;
    [Parameter] public ODataOperator Operator { get; set; } = ODataOperator.Equal;
    [Parameter] public object? Value { get; set; }

    private readonly ODataFilter filter = new();

    protected override void OnInitialized()
    {
        ShiftList?.FixedFilters.Add(filter);
    }

    protected override void OnParametersSet()
    {
        filter.Field = ODataFilter.FieldName(Property);
        filter.Operator = Operator;
        filter.Value = Value;
    }
}
