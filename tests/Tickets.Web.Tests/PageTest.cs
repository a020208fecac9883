using System.Net.Http.Json;
using AngleSharp.Dom;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ShiftSoftware.ShiftBlazor.Extensions;
using ShiftSoftware.ShiftEntity.Model.Dtos;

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
        // Loose mode makes unplanned JavaScript calls return defaults instead of failing the
        // render.
        JSInterop.Mode = JSRuntimeMode.Loose;

        // Keys with null values, such as section headers, are dropped. Every value naming the
        // app's usual backend address is pointed at this test's backend instead.
        var settings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "web.appsettings.json"))
            .Build()
            .AsEnumerable()
            .Where(x => x.Value != null)
            .ToDictionary(x => x.Key, x => x.Value!.Replace("http://localhost:7174", backend.Address));
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

        // The app's services read these rewritten settings rather than the file's.
        Services.AddSingleton<IConfiguration>(configuration);
        // bUnit stands in for sign-in by default; the app's own sign-in stand-in is used instead.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.RemoveAll<AuthenticationStateProvider>();
        Services.AddBlazoredLocalStorage();
        // Added after the removals above, so RemoveAll cannot take out the app's own sign-in
        // registrations.
        Services.AddShiftBlazor(configuration);

        // The trailing slash lets relative set names such as "CSI" append to /api/ instead of
        // replacing its last segment.
        Api = new HttpClient { BaseAddress = new Uri(backend.Address + "/api/") };
        Api.DefaultRequestHeaders.Authorization = new("Bearer", "1");
    }

    /// <summary>Room for a cold, busy CI machine.</summary>
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>Posts <paramref name="body"/> to <paramref name="set"/> and answers the saved item's ID.</summary>
    protected async Task<string> Post(string set, object body) =>
        (await (await Api.PostAsJsonAsync(set, body)).Content.ReadFromJsonAsync<ShiftEntityViewAndUpsertDTO>()).ID;

    /// <summary>Posts a ticket named <paramref name="name"/> (with an appointment from tomorrow on) and answers its ID.</summary>
    protected Task<string> PostTicket(string set, string name = "Hadi") =>
        Post(set, new { name, phone = "0770", appointmentDate = DateTimeOffset.Now.AddDays(1) });

    /// <summary>The texts of a list's cells in the column titled <paramref name="column"/>.</summary>
    protected static List<string> Cells(IRenderedComponent<App> app, string column) =>
        app.FindAll($"tbody td[data-label='{column}']").Select(x => x.TextContent.Trim()).ToList();

    /// <summary>The input of the field labelled <paramref name="label"/>.</summary>
    protected static IElement Field(IRenderedComponent<App> app, string label) =>
        app.FindAll(".mud-input-control").First(x => x.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input, textarea");

    /// <summary>Renders the app and opens <paramref name="url"/> as the browser would.</summary>
    protected IRenderedComponent<App> Open(string url)
    {
        var app = Render<App>();
        // Navigating after rendering lets the rendered router react to the change. Page data still
        // loads later, so callers must wait for content.
        Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return app;
    }

    public Task InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// Routes xUnit's end-of-test disposal to the bUnit context, which also disposes its services.
    /// </summary>
    async Task IAsyncLifetime.DisposeAsync() => await base.DisposeAsync();
}
