// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the OData $filter pieces that the
// autocompletes' Filter callbacks, FilterComponent and the list's column filters are written with.
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using ShiftSoftware.ShiftBlazor.Enums;

namespace ShiftSoftware.ShiftBlazor.Enums
{
    public enum ODataOperator
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Contains,
        NotContains,
        StartsWith,
        EndsWith,
        IsEmpty,
        IsNotEmpty,
        In,
    }
}

namespace ShiftSoftware.ShiftBlazor.Utils
{
    /// <summary>One condition of a $filter, e.g. <c>CompanyId eq '5'</c>.</summary>
    public class ODataFilter
    {
        public string? Field { get; set; }
        public ODataOperator Operator { get; set; } = ODataOperator.Equal;
        public object? Value { get; set; }

        public override string ToString()
        {
            var value = Literal(Value);

            return Operator switch
            {
                ODataOperator.NotEqual => $"{Field} ne {value}",
                ODataOperator.GreaterThan => $"{Field} gt {value}",
                ODataOperator.GreaterThanOrEqual => $"{Field} ge {value}",
                ODataOperator.LessThan => $"{Field} lt {value}",
                ODataOperator.LessThanOrEqual => $"{Field} le {value}",
                ODataOperator.Contains => $"contains({Field},{value})",
                ODataOperator.NotContains => $"not contains({Field},{value})",
                ODataOperator.StartsWith => $"startswith({Field},{value})",
                ODataOperator.EndsWith => $"endswith({Field},{value})",
                ODataOperator.IsEmpty => $"{Field} eq null",
                ODataOperator.IsNotEmpty => $"{Field} ne null",
                ODataOperator.In => $"{Field} in {value}",
                _ => $"{Field} eq {value}",
            };
        }

        /// <summary>The OData literal of a value: strings and enum members quoted, dates in UTC, lists in brackets.</summary>
        public static string Literal(object? value) => value switch
        {
            null => "null",
            string text => $"'{text.Replace("'", "''")}'",
            Enum member => $"'{member}'",
            bool flag => flag ? "true" : "false",
            DateTime date => date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            DateTimeOffset date => date.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
            IEnumerable items => $"({string.Join(",", items.Cast<object?>().Select(Literal))})",
            _ => Literal(value.ToString()),
        };

        /// <summary>The OData path of a member expression: <c>x => x.A.B</c> is <c>A/B</c>; <c>x => x.ID.Replace(…)</c> is <c>ID</c>.</summary>
        public static string FieldName(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;

            while (body is MethodCallExpression { Object: not null } call)
                body = call.Object;

            var member = body as MemberExpression;

            for (; member != null; member = member.Expression as MemberExpression)
                names.Insert(0, member.Member.Name);

            return FieldName(string.Join(".", names));
        }

        /// <summary>A grid column's property path as an OData path; <c>D.DateTime</c> filters and sorts on <c>D</c>.</summary>
        public static string FieldName(string propertyPath)
        {
            if (propertyPath.EndsWith(".DateTime"))
                propertyPath = propertyPath[..^".DateTime".Length];

            return propertyPath.Replace('.', '/');
        }
    }

    /// <summary>Collects the conditions a caller adds and joins them with <c>and</c>.</summary>
    public class ODataFilterGenerator
    {
        private readonly List<Action<ODataFilter>> filters = new();

        public ODataFilterGenerator Add(Action<ODataFilter> filter)
        {
            filters.Add(filter);
            return this;
        }

        /// <summary>The $filter text; a condition whose field or value is not known yet (null) narrows nothing.</summary>
        public override string ToString()
        {
            return string.Join(" and ", filters
                .Select(add => { var filter = new ODataFilter(); add(filter); return filter; })
                .Where(x => x.Field != null && x.Value != null)
                .Select(x => x.ToString()));
        }
    }
}
