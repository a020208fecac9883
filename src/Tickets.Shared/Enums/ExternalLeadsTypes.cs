/*
 * Names where an external lead came from; zero, the default, is SocialMedia.
 */
using System.ComponentModel;

namespace Tickets.Shared.Enums;

public enum ExternalLeadsTypes
{
    [Description("Social Media Campaign")]
    SocialMedia = 0,

    [Description("Exhibition")]
    Exhibition = 1,

    [Description("Partner Referral")]
    Referral = 2,
}
