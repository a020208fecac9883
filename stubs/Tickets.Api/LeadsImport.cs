// Stand-in for the product's backend API and identity server: the import of External Leads. When a saved
// ExternalLeadsFile carries a CSV file it did not carry before, each row of that file becomes an ExternalLeads
// ticket carrying the import's id, lead type, branch and team. The first line names the columns by the members of
// ExternalLeadsDTO/ExternalLeadsListDTO, e.g. "Name,Phone,Email,Campaign,LeadDate".
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Tickets.Api;

public static class LeadsImport
{
    /// <summary>The leads of the CSV files that <paramref name="import"/> carries and <paramref name="old"/> did not,
    /// or the rows that are not valid leads.</summary>
    public static (List<JsonObject> Leads, string Error) Read(Stores stores, JsonObject old, JsonObject import)
    {
        var oldUrls = (old?["Files"]?.AsArray() ?? []).Select(x => (string)x?["url"]).ToHashSet();
        var leads = new List<JsonObject>();
        var errors = new List<string>();
        foreach (var file in import["Files"]?.AsArray() ?? [])
        {
            var (name, url) = ((string)file?["name"], (string)file?["url"]);
            if (oldUrls.Contains(url) || !stores.Files.TryGetValue(url?.Split('/').Last() ?? "", out var content))
                continue;
            var lines = Encoding.UTF8.GetString(content.Bytes).Split('\n').Select(x => x.TrimEnd('\r')).ToList();
            var header = Split(lines[0]);
            for (var row = 1; row < lines.Count; row++)
            {
                if (string.IsNullOrWhiteSpace(lines[row]))
                    continue;
                var lead = new JsonObject(Stores.NodeOptions);
                foreach (var (column, value) in header.Zip(Split(lines[row])))
                    lead[column] = value == "" ? null : value;
                if (stores["ExternalLeads"].Invalid(lead) is { } error)
                    errors.Add($"{name} line {row + 1}: {error}");
                else
                    leads.Add(lead);
            }
        }
        return (leads, errors.Count > 0 ? string.Join("\n", errors) : null);
    }

    /// <summary>Adds <paramref name="leads"/> as tickets of the saved <paramref name="import"/>.</summary>
    public static void Add(Stores stores, string userId, JsonObject import, List<JsonObject> leads)
    {
        var store = stores["ExternalLeads"];
        foreach (var lead in leads)
        {
            lead["CompanyBranch"] = import["CompanyBranch"]?.DeepClone();
            lead["ExternalLeadsFileID"] = long.Parse((string)import["ID"]);
            lead["ExternalLeadsFileLeadType"] = import["LeadType"]?.DeepClone();
            lead["ExternalLeadsFileTeamID"] = import["TeamID"]?.DeepClone();
            stores.Stamp(lead, store.Set.FormDTO, userId, true);
            store.Add(lead);
            stores.AddEvent(store, lead, userId, null, $"Imported from {import["Title"]}");
        }
    }

    /// <summary>The fields of a CSV line; a field may be quoted to hold commas.</summary>
    static IEnumerable<string> Split(string line) =>
        Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").Select(x => x.Trim().Trim('"').Replace("\"\"", "\"").Trim());
}
