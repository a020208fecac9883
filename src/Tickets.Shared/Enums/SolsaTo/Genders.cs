/*
 * Gender options numbered from 0, so default(Genders) is Male.
 */
using System.ComponentModel;

namespace SolsaTo.Models.Enums;

public enum Genders
{
    [Description("Male")]
    Male = 0,

    [Description("Female")]
    Female = 1,
}
