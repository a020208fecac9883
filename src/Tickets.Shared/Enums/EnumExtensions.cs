#nullable enable
using System.ComponentModel;
using System.Reflection;

namespace Tickets.Shared.Enums;

public static class EnumExtensions
{
    /// <summary>The member's [Description] text, its name when it has none, "" for null.</summary>
    public static string Describe(this Enum? value)
    {
        if (value is null)
            return string.Empty;

        var name = value.ToString();

        return value.GetType().GetField(name)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
    }
}
