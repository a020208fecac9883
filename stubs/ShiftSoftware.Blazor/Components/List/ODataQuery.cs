// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the service that writes the URLs of
// the OData list endpoint (GET {set}?$filter…&$orderby…&$skip…&$top…&$count=true) and the shape it answers.
using System.Text.Json.Serialization;
using ShiftSoftware.ShiftEntity.Core.Extensions;

namespace ShiftSoftware.ShiftBlazor.Services
{
    public class ODataQuery
    {
        /// <summary>The URL of one page of <paramref name="entitySet"/>, relative to the API base unless <paramref name="baseUrl"/> is given.</summary>
        public string CreateQuery(string entitySet, string? filter = null, string? orderBy = null, int? skip = null, int? top = null, bool count = false, string? baseUrl = null)
        {
            var options = new List<string>();

            if (!string.IsNullOrWhiteSpace(filter))
                options.Add("$filter=" + Uri.EscapeDataString(filter));
            if (!string.IsNullOrWhiteSpace(orderBy))
                options.Add("$orderby=" + Uri.EscapeDataString(orderBy));
            if (skip != null)
                options.Add($"$skip={skip}");
            if (top != null)
                options.Add($"$top={top}");
            if (count)
                options.Add("$count=true");

            var url = baseUrl == null ? entitySet : baseUrl.AddUrlPath(entitySet);

            return options.Count == 0 ? url : $"{url}?{string.Join("&", options)}";
        }
    }
}

namespace ShiftSoftware.ShiftBlazor.Utils
{
    /// <summary>The list endpoint's answer: <c>{"@odata.count":N,"value":[…]}</c>.</summary>
    internal class ODataResult<T>
    {
        [JsonPropertyName("@odata.count")]
        public long Count { get; set; }

        public List<T> Value { get; set; } = new();
    }
}
