using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using ShiftSoftware.ShiftBlazor.Extensions;
using Tickets.Web;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddBlazoredLocalStorage();

// MudBlazor, the library's services, the HttpClient on "ApiPath" (with the bearer token), the sign-in stand-in and authorization.
builder.Services.AddShiftBlazor(builder.Configuration);

await builder.Build().RunAsync();
