// Stand-in for MudExtensions (no registry here serves it): the pages' select is MudBlazor's own; every parameter they
// pass (Label, For, Value, AnchorOrigin, OnlyValidateIfDirty, Disabled, ReadOnly, ChildContent) is MudSelect's.
using MudBlazor;

namespace MudExtensions;

public class MudSelectExtended<T> : MudSelect<T>
{
}
