using System.ComponentModel;

namespace Tickets.Shared.Enums;

// Starts at 1: 0 means "no platform" (the platform chip skips it).
public enum Platforms
{
    [Description("Android")]
    android = 1,

    [Description("iOS")]
    ios = 2,

    [Description("Facebook")]
    facebook = 3,

    [Description("Instagram")]
    instagram = 4,
}
