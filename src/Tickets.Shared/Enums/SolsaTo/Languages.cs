/*
 * Language options numbered from 0; default(Languages) is therefore English.
 */
using System.ComponentModel;

namespace SolsaTo.Models.Enums;

public enum Languages
{
    [Description("English")]
    English = 0,

    [Description("Arabic")]
    Arabic = 1,

    [Description("Kurdish")]
    Kurdish = 2,
}
