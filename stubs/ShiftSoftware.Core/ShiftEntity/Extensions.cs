// Stand-in for ShiftSoftware.ShiftEntity.Core (no registry here serves it): the URL helper the pages call.
namespace ShiftSoftware.ShiftEntity.Core.Extensions;

public static class UrlExtensions
{
    /// <summary>Joins <paramref name="paths"/> to <paramref name="url"/> with exactly one slash between parts.</summary>
    public static string AddUrlPath(this string url, params string[] paths)
    {
        var result = url.TrimEnd('/');
        foreach (var path in paths)
            result += "/" + path.Trim('/');
        return result;
    }
}
