// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the argument of ShiftEntityForm's
// ValidationPreprocess and ValidationSuccessCallback; setting ShouldPreventDefault stops the save.
namespace ShiftSoftware.ShiftBlazor.Components;

public class ShiftEvent
{
    public bool ShouldPreventDefault { get; set; }
}
