// Stand-in for ShiftSoftware.ShiftEntity.Model (no registry here serves it): the DTO bases and
// helper DTOs that the pages and the shared model use, written from their callers.
using System.Text.Json.Serialization;

namespace ShiftSoftware.ShiftEntity.Model.Dtos;

/// <summary>Base of every form (view and upsert) DTO: the key the backend stores it under.</summary>
public class ShiftEntityViewAndUpsertDTO
{
    public virtual string? ID { get; set; }
}

/// <summary>Base of every list row; <see cref="ID"/> is the key a row opens its form with.</summary>
public class ShiftEntityListDTO
{
    public virtual string? ID { get; set; }
}

/// <summary>A chosen foreign row: its key, its display text and, client side, the row itself.</summary>
public class ShiftEntitySelectDTO
{
    public string Value { get; set; } = "";
    public string? Text { get; set; }

    [JsonIgnore]
    public object? Data { get; set; }
}

/// <summary>A file kept by the backend.</summary>
public class ShiftFileDTO
{
    public string? Name { get; set; }
    public string? Url { get; set; }
    public string? ContentType { get; set; }
    public long Size { get; set; }
}

/// <summary>A list's selection: the chosen rows, or all rows that match <see cref="Filter"/>.</summary>
public class SelectStateDTO<T>
{
    public bool All { get; set; }
    public List<T> Items { get; set; } = new();
    public string? Filter { get; set; }
}
