// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the client settings the pages read
// (the API base from configuration key "ApiPath", and the current language's direction).
using System.Globalization;
using Microsoft.Extensions.Configuration;

namespace ShiftSoftware.ShiftBlazor.Services;

public class SettingManager
{
    public AppConfiguration Configuration { get; }

    public SettingManager(IConfiguration configuration)
    {
        Configuration = new AppConfiguration { ApiPath = configuration["ApiPath"] ?? "" };
    }

    public LanguageInfo GetLanguage() => new()
    {
        CultureName = CultureInfo.CurrentUICulture.Name,
        RTL = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft,
    };
}

public class AppConfiguration
{
    public string ApiPath { get; set; } = "";
}

public class LanguageInfo
{
    public string CultureName { get; set; } = "";
    public bool RTL { get; set; }
}
