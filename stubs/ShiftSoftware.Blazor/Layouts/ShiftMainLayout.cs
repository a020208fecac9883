// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the base class of the app's MainLayout,
// which draws the whole layout itself.
using Microsoft.AspNetCore.Components;

namespace ShiftSoftware.ShiftBlazor.Layouts;

public class ShiftMainLayout : LayoutComponentBase
{
}
