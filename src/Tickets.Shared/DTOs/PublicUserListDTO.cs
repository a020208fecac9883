using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace Tickets.Shared.DTOs;

/// <summary>A row of the identity server's public users (the "Created By"/"Last Saved By" columns).</summary>
public class PublicUserListDTO : ShiftEntityListDTO
{
    public string Name { get; set; }
}
