// Stand-in for ShiftSoftware.ShiftBlazor and ShiftSoftware.ShiftIdentity.Blazor (no registry here serves them): the one
// call that registers what the library's components and the pages inject.
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftIdentity.Blazor;
using ShiftSoftware.ShiftIdentity.Blazor.Services;

namespace ShiftSoftware.ShiftBlazor.Extensions;

public static class ShiftBlazorServiceCollectionExtensions
{
    /// <summary>
    /// Registers MudBlazor, SettingManager, ShiftModal, MessageService, ODataQuery, the sign-in stand-in (IIdentityStore,
    /// the AuthenticationStateProvider that signs in the "SignedInUser" of <paramref name="configuration"/>, authorization)
    /// and the app's HttpClient on "ApiPath" + "/", which sends the bearer token with every request.
    /// </summary>
    public static IServiceCollection AddShiftBlazor(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddMudServices();

        services.AddScoped<SettingManager>();
        services.AddScoped<ShiftModal>();
        services.AddScoped<MessageService>();
        services.AddScoped<ODataQuery>();

        services.AddScoped<IIdentityStore, IdentityStore>();
        services.AddScoped<AuthenticationStateProvider, SignedInUserAuthenticationStateProvider>();
        services.AddAuthorizationCore();
        services.AddCascadingAuthenticationState();

        services.AddScoped(provider => new HttpClient(new BearerTokenHandler(provider.GetRequiredService<IIdentityStore>()) { InnerHandler = new HttpClientHandler() })
        {
            BaseAddress = new Uri(configuration["ApiPath"]!.TrimEnd('/') + "/"),
        });

        return services;
    }
}
