// Stand-in for the product's backend API and identity server: an in-memory ASP.NET Core app that answers the
// lists, forms, actions, identity look-ups and files the pages call, and serves the built web app.
using Microsoft.OData;
using Tickets.Api;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddSignalR();
builder.Services.AddSingleton<Stores>();
builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy
    .SetIsOriginAllowed(origin => new Uri(origin).IsLoopback)
    .AllowAnyHeader()
    .AllowAnyMethod()
    .AllowCredentials()));

var app = builder.Build();

app.UseCors();
app.Use(async (context, next) =>
{
    try
    {
        await next();
    }
    catch (ODataException e)
    {
        // A query option the client wrote wrong: answered like the form's errors.
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        await context.Response.WriteAsJsonAsync(new { message = e.Message });
    }
});
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapFiles();
app.MapTicketActions();
app.MapEntitySets();
app.MapConversations();
app.MapVehicleLookup();

app.MapFallbackToFile("index.html");

app.Run();
