// Stand-in for the product's backend API and identity server: the in-memory stores, one per entity set. Each item
// is kept as a JSON object holding its form DTO's members plus what the product's entity adds (status, create and
// save stamps, "XID" of each chosen foreign row "X", the company of the branch, ...), so that both the form DTO
// and the list DTO can be read from it.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.DTOs;
using Tickets.Shared.Enums;

namespace Tickets.Api;

/// <summary>The items of one entity set, kept in order of their numeric IDs.</summary>
public class Store(EntitySet set)
{
    readonly SortedDictionary<long, JsonObject> items = new();
    long lastId;

    public EntitySet Set { get; } = set;

    public JsonObject Get(string id)
    {
        lock (items) return long.TryParse(id, out var key) && items.TryGetValue(key, out var item) ? item : null;
    }

    /// <summary>Stores <paramref name="item"/> under the next number as its ID.</summary>
    public JsonObject Add(JsonObject item)
    {
        lock (items)
        {
            item["ID"] = (++lastId).ToString();
            items[lastId] = item;
        }
        return item;
    }

    public void Replace(string id, JsonObject item)
    {
        var key = long.Parse(id);
        item["ID"] = id;
        lock (items)
        {
            items[key] = item;
            lastId = Math.Max(lastId, key);
        }
    }

    public bool Remove(string id)
    {
        lock (items) return long.TryParse(id, out var key) && items.Remove(key);
    }

    /// <summary>The stored items as list rows.</summary>
    public IEnumerable<object> Rows
    {
        get
        {
            lock (items)
                return items.Values.Select(x => Row(x).Deserialize(Set.ListDTO, Stores.Json)).ToList();
        }
    }

    /// <summary>The members of <paramref name="item"/> that hold a value (a list row keeps its default for the others).</summary>
    public static JsonObject Row(JsonObject item) =>
        new(item.Where(x => x.Value != null).Select(x => KeyValuePair.Create(x.Key, x.Value.DeepClone())));

    /// <summary>The stored item as its form DTO.</summary>
    public object Form(JsonObject item) => Row(item).Deserialize(Set.FormDTO, Stores.Json);

    /// <summary>What keeps <paramref name="item"/> from being a valid form DTO and list row of this set, or null.</summary>
    public string Invalid(JsonObject item) =>
        Endpoints.Validate(Row(item), Set.FormDTO).Error ?? Endpoints.Validate(Row(item), Set.ListDTO).Error;
}

/// <summary>All stores, by entity set name, the identity sets filled from the identity server's seed data.</summary>
public class Stores
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    readonly Dictionary<string, Store> stores = EntitySets.All.ToDictionary(x => x.Name, x => new Store(x), StringComparer.OrdinalIgnoreCase);

    public Stores()
    {
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SeedData", "identity.json")),
            NodeOptions, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!.AsObject();
        foreach (var (set, rows) in seed)
            foreach (var row in rows!.AsArray())
                stores[set].Replace((string)row!["ID"], row.AsObject());
    }

    public Store this[string name] => stores.GetValueOrDefault(name);

    /// <summary>The uploaded files by stored name.</summary>
    public ConcurrentDictionary<string, (byte[] Bytes, string ContentType)> Files { get; } = new();

    /// <summary>The WhatsApp conversations' messages by "{ticket ID}-{ticket type}".</summary>
    public ConcurrentDictionary<string, List<JsonObject>> Conversations { get; } = new();

    /// <summary>A new stored item: <paramref name="old"/>'s members, replaced by those of <paramref name="changes"/>.</summary>
    public static JsonObject Merge(JsonObject old, JsonObject changes)
    {
        var result = new JsonObject(NodeOptions);
        foreach (var (name, value) in (old ?? []).Concat(changes ?? []))
            result[name] = value?.DeepClone();
        return result;
    }

    /// <summary>Stamps <paramref name="item"/> as saved now by <paramref name="userId"/> (and created, when new), gives a new
    /// ticket the Open status and a closed one its close date, and fills "XID" for each chosen foreign row "X" and the
    /// company of the branch.</summary>
    public void Stamp(JsonObject item, Type formDTO, string userId, bool created)
    {
        var now = DateTimeOffset.Now;
        if (created)
        {
            item["CreateDate"] = now;
            item["CreatedByUserID"] = userId;
            if (formDTO.IsAssignableTo(typeof(TicketDTOBase)) && (int?)item["TicketStatus"] is null or 0)
                item["TicketStatus"] = (int)TicketStatuses.Open;
        }
        item["LastSaveDate"] = now;
        item["LastSavedByUserID"] = userId;
        if (formDTO.IsAssignableTo(typeof(TicketDTOBase)))
            item["CloseDate"] = Status(item) == TicketStatuses.Closed ? item["CloseDate"]?.DeepClone() ?? now : null;

        foreach (var property in formDTO.GetProperties().Where(x => x.PropertyType == typeof(ShiftEntitySelectDTO)))
            item[property.Name + "ID"] = item[property.Name]?["value"]?.DeepClone();
        if (item.ContainsKey("CompanyBranchID"))
            item["CompanyID"] = this["IdentityCompanyBranch"].Get((string)item["CompanyBranchID"])?["CompanyId"]?.DeepClone();
    }

    /// <summary>Adds an event by <paramref name="userId"/> for <paramref name="ticket"/>, with its current status as the new
    /// one, to the event set of <paramref name="store"/>, if it has one. A ticket without an old status (every stored
    /// ticket has one) was created; one whose status stayed was updated.</summary>
    public void AddEvent(Store store, JsonObject ticket, string userId, TicketStatuses? oldStatus, string description)
    {
        if (store.Set.EventSet is not { } eventSet)
            return;
        var events = this[eventSet];
        var item = (TicketEventListDTOBase)Activator.CreateInstance(events.Set.FormDTO)!;
        item.TicketID = (string)ticket["ID"];
        item.EventDate = item.InsertDate = DateTimeOffset.Now;
        item.OldStatus = oldStatus;
        item.NewStatus = Status(ticket);
        item.EventType = oldStatus == null ? TicketEventTypes.Created
            : oldStatus == item.NewStatus ? TicketEventTypes.Updated : TicketEventTypes.StatusChanged;
        item.TicketEventStatus = TicketEventStatuses.Succeeded;
        item.UserID = userId;
        item.Description = description;
        events.Add(Merge(null, JsonSerializer.SerializeToNode(item, item.GetType(), Json)!.AsObject()));
    }

    public static TicketStatuses? Status(JsonObject ticket) => (TicketStatuses?)(int?)ticket["TicketStatus"];
}
