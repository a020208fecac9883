/*
 * Whether a new vehicle is of our brands or another; default SameBrand.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums.LostAUIO;

public enum NewVehicleTypes
{
    [Description("New Vehicle of Our Brands")]
    SameBrand = 0,

    [Description("New Vehicle of Another Brand")]
    OtherBrand = 1,
}
