// Stand-in for the vehicle look-up service (secure-vehicle-lookup-test) that the Instant Service Test page's
// dynamic-claim element calls: answers a vehicle's claimable service items from the seed data file SeedData/vehicles.json.
using System.Text.Json;

namespace Tickets.Api;

public static class VehicleLookup
{
    record ServiceItem(string Id, string Name, string Type, string Status);

    record Vehicle(string Vin, string Model, List<ServiceItem> ServiceItems);

    public static void MapVehicleLookup(this WebApplication app)
    {
        var vehicles = JsonSerializer.Deserialize<List<Vehicle>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SeedData", "vehicles.json")), JsonSerializerOptions.Web)!;

        // The vehicle's service items that can still be claimed; an unknown VIN has none.
        app.MapGet("/api/secure-vehicle-lookup-test/{vin}", (string vin) =>
            vehicles.FirstOrDefault(x => string.Equals(x.Vin, vin.Trim(), StringComparison.OrdinalIgnoreCase))?
                .ServiceItems.Where(x => x.Status == "Pending").ToList() ?? []);
    }
}
