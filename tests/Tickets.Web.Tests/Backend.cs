using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Tickets.Web.Tests;

/// <summary>The backend stand-in, run on a free local port for the pages under test.</summary>
public sealed class Backend : WebApplicationFactory<Tickets.Api.Stores>
{
    public Backend()
    {
        // Port 0 lets the system pick a free port. The bound address is known only once
        // StartServer has run.
        UseKestrel(0);
        StartServer();
        Address = Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().Replace("127.0.0.1", "localhost");
    }

    /// <summary>Where the backend listens, e.g. http://localhost:41234.</summary>
    public string Address { get; }
}
