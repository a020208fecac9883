// Stand-in for the product's backend API and identity server: the generic list (OData query options), form
// (GET/POST/PUT/DELETE) and file endpoints over the stores; every write is stamped with the bearer token's user
// and adds an event to the ticket's event set.
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.OData.Query;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.DTOs.ExternalLeads;
using Tickets.Shared.Enums;

namespace Tickets.Api;

public static class Endpoints
{
    public static void MapEntitySets(this WebApplication app)
    {
        app.MapGet("/api/{set}", (HttpRequest request, Stores stores, string set) =>
        {
            if (stores[set] is not { } store)
                return Results.NotFound($"No entity set {set}.");
            var rows = Query(store, request, out var count);
            return Results.Json(new Dictionary<string, object> { ["@odata.count"] = count, ["value"] = rows }, Stores.Json);
        });

        app.MapGet("/api/{set}/{key}", (Stores stores, string set, string key) =>
            stores[set]?.Get(key) is { } item ? Results.Json(stores[set].Form(item), Stores.Json) : Results.NotFound($"{set} {key} not found."));

        app.MapPost("/api/{set}", (HttpRequest request, Stores stores, string set) => Save(request, stores, set, null));

        app.MapPut("/api/{set}/{key}", (HttpRequest request, Stores stores, string set, string key) => Save(request, stores, set, key));

        app.MapDelete("/api/{set}/{key}", (Stores stores, string set, string key) =>
            stores[set]?.Get(key) is { } item && stores[set].Remove(key)
                ? Results.Json(stores[set].Form(item), Stores.Json)
                : Results.NotFound($"{set} {key} not found."));
    }

    /// <summary>Creates (no <paramref name="key"/>) or updates an item of <paramref name="set"/> from the body.</summary>
    static async Task<IResult> Save(HttpRequest request, Stores stores, string set, string key)
    {
        var store = stores[set];
        var old = key == null ? null : store?.Get(key);
        if (store == null || key != null && old == null)
            return Results.NotFound($"{set} {key} not found.");

        if (await Body(request) is not { } body)
            return Results.BadRequest(new { message = "The body is not a JSON object." });
        var item = Stores.Merge(old, body);
        if (store.Invalid(item) is { } error)
            return Results.BadRequest(new { message = error });
        if (old != null)
            (item["CreateDate"], item["CreatedByUserID"]) = (old["CreateDate"]?.DeepClone(), old["CreatedByUserID"]?.DeepClone());
        var userId = UserId(request);
        stores.Stamp(item, store.Set.FormDTO, userId, old == null);
        var isImport = store.Set.FormDTO == typeof(ExternalLeadsFileDTO);
        var (leads, importError) = isImport ? LeadsImport.Read(stores, old, item) : ([], null);
        if (importError != null)
            return Results.BadRequest(new { message = importError });

        if (old == null)
        {
            store.Add(item);
            stores.AddEvent(store, item, userId, null, "Created");
        }
        else
        {
            store.Replace(key, item);
            var (oldStatus, newStatus) = (Stores.Status(old), Stores.Status(item));
            stores.AddEvent(store, item, userId, oldStatus,
                oldStatus == newStatus ? "Updated" : $"Status changed from {oldStatus.Describe()} to {newStatus.Describe()}");
        }

        if (isImport)
            LeadsImport.Add(stores, userId, item, leads);

        return Results.Json(store.Form(item), Stores.Json);
    }

    static async Task<JsonObject> Body(HttpRequest request)
    {
        try
        {
            return await JsonNode.ParseAsync(request.Body, Stores.NodeOptions) as JsonObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>The body as <paramref name="type"/>, or a 400 with what keeps it from being a valid one.</summary>
    public static async Task<(object Dto, IResult Invalid)> Read(HttpRequest request, Type type)
    {
        var (dto, error) = Validate(await Body(request), type);
        return (dto, error == null ? null : Results.BadRequest(new { message = error }));
    }

    /// <summary><paramref name="item"/> as <paramref name="type"/>, or the messages of what keeps it from being a
    /// valid one (a value of the wrong kind, a failed data annotation).</summary>
    public static (object Dto, string Error) Validate(JsonObject item, Type type)
    {
        try
        {
            var dto = item?.Deserialize(type, Stores.Json);
            if (dto == null)
                return (null, "The body is not a JSON object.");
            var results = new List<ValidationResult>();
            if (Validator.TryValidateObject(dto, new ValidationContext(dto), results, true))
                return (dto, null);
            return (null, string.Join("\n", results.Select(x => x.ErrorMessage)));
        }
        catch (JsonException e)
        {
            return (null, e.Message);
        }
    }

    /// <summary>The bearer token's value, which the sign-in stand-in makes the signed-in user's ID.</summary>
    public static string UserId(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header["Bearer ".Length..].Trim() : null;
    }

    /// <summary>The list rows of <paramref name="store"/> after the request's $filter, $orderby, $skip and $top;
    /// <paramref name="count"/> is the number of rows that pass $filter.</summary>
    public static List<object> Query(Store store, HttpRequest request, out long count)
    {
        var args = new object[] { store, request, 0L };
        var rows = (List<object>)typeof(Endpoints).GetMethod(nameof(QueryOf))!.MakeGenericMethod(store.Set.ListDTO)
            .Invoke(null, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null);
        count = (long)args[2];
        return rows;
    }

    public static List<object> QueryOf<T>(Store store, HttpRequest request, out long count)
    {
        var rows = store.Rows.Cast<T>().AsQueryable();
        var options = new ODataQueryOptions<T>(new ODataQueryContext(store.Set.Model, typeof(T), null), request);
        var settings = new ODataQuerySettings { EnsureStableOrdering = false };
        count = options.Filter == null ? rows.LongCount() : ((IQueryable<T>)options.Filter.ApplyTo(rows, settings)).LongCount();
        return options.ApplyTo(rows, settings).Cast<object>().ToList();
    }

    /// <summary>The list rows of <paramref name="store"/> that match the OData <paramref name="filter"/>.</summary>
    public static List<object> Filter(Store store, HttpRequest request, string filter)
    {
        var context = new DefaultHttpContext { RequestServices = request.HttpContext.RequestServices };
        if (!string.IsNullOrWhiteSpace(filter))
            context.Request.QueryString = QueryString.Create("$filter", filter);
        return Query(store, context.Request, out _);
    }

    public static void MapFiles(this WebApplication app)
    {
        app.MapPost("/api/Files", async (HttpRequest request, Stores stores) =>
        {
            var form = await request.ReadFormAsync();
            var saved = new List<ShiftFileDTO>();
            foreach (var file in form.Files.GetFiles("files"))
            {
                var storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
                using var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                stores.Files[storedName] = (bytes.ToArray(), file.ContentType);
                saved.Add(new ShiftFileDTO
                {
                    Name = file.FileName,
                    ContentType = file.ContentType,
                    Size = file.Length,
                    Url = $"{request.Scheme}://{request.Host}{request.PathBase}/api/Files/{storedName}",
                });
            }
            return Results.Json(saved, Stores.Json);
        });

        app.MapGet("/api/Files/{storedName}", (Stores stores, string storedName) =>
            stores.Files.TryGetValue(storedName, out var file) ? Results.File(file.Bytes, file.ContentType) : Results.NotFound());
    }
}
