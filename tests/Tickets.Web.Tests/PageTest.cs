using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ShiftSoftware.ShiftBlazor.Extensions;

namespace Tickets.Web.Tests;

/// <summary>
/// Renders the app as Program.cs joins it (its settings, pointed at the test's backend, and its services)
/// and navigates to a page.
/// </summary>
public abstract class PageTest : BunitContext, IClassFixture<Backend>, IAsyncLifetime
{
    protected readonly Backend Backend;
    protected readonly HttpClient Api;

    protected PageTest(Backend backend)
    {
        Backend = backend;
        JSInterop.Mode = JSRuntimeMode.Loose;

        var settings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "web.appsettings.json"))
            .Build()
            .AsEnumerable()
            .Where(x => x.Value != null)
            .ToDictionary(x => x.Key, x => x.Value!.Replace("http://localhost:7174", backend.Address));
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

        Services.AddSingleton<IConfiguration>(configuration);
        // bUnit stands in for sign-in by default; the app's own sign-in stand-in is used instead.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.RemoveAll<AuthenticationStateProvider>();
        Services.AddBlazoredLocalStorage();
        Services.AddShiftBlazor(configuration);

        Api = new HttpClient { BaseAddress = new Uri(backend.Address + "/api/") };
        Api.DefaultRequestHeaders.Authorization = new("Bearer", "1");
    }

    /// <summary>Renders the app and opens <paramref name="url"/> as the browser would.</summary>
    protected IRenderedComponent<App> Open(string url)
    {
        var app = Render<App>();
        Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return app;
    }

    public Task InitializeAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync() => await base.DisposeAsync();
}
