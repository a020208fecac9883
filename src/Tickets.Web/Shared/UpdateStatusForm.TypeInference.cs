// The helpers that UpdateStatusForm's render tree calls to open its generic components (the Razor compiler
// writes such a class for a .razor file whose generic components infer their type from their parameters).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace __Blazor.Tickets.Web.Shared.UpdateStatusForm;

/// <summary>
/// Each method opens one generic component, adds its parameters with sequence numbers chosen by the
/// caller, and closes it; T is inferred from the arguments at the call site.
/// </summary>
internal static class TypeInference
{
    /// <summary>
    /// Opens a ShiftEntityForm&lt;T&gt; for a model type with a public parameterless constructor;
    /// __arg7 and __arg8 pair Value with ValueChanged, __arg5 and __arg6 pair Mode with
    /// ModeChanged, __arg9 and __arg10 pair Key with KeyChanged, and __arg12 receives the form
    /// instance.
    /// </summary>
    public static void CreateShiftEntityForm_0<T>(RenderTreeBuilder __builder, int seq,
        int __seq0, string __arg0, int __seq1, string __arg1, int __seq2, global::ShiftSoftware.ShiftBlazor.Enums.FormOnSaveAction __arg2,
        int __seq3, string __arg3, int __seq4, global::FluentValidation.IValidator __arg4,
        int __seq5, global::ShiftSoftware.ShiftBlazor.Enums.FormModes __arg5, int __seq6, EventCallback<global::ShiftSoftware.ShiftBlazor.Enums.FormModes> __arg6,
        int __seq7, T __arg7, int __seq8, EventCallback<T> __arg8,
        int __seq9, object? __arg9, int __seq10, EventCallback<object?> __arg10,
        int __seq11, RenderFragment __arg11, int __seq12, Action<global::ShiftSoftware.ShiftBlazor.Components.ShiftEntityForm<T>> __arg12)
        where T : class, new()
    {
        __builder.OpenComponent<global::ShiftSoftware.ShiftBlazor.Components.ShiftEntityForm<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Action", __arg0);
        __builder.AddComponentParameter(__seq1, "SubmitText", __arg1);
        __builder.AddComponentParameter(__seq2, "OnSaveAction", (global::ShiftSoftware.ShiftBlazor.Enums.FormOnSaveAction?)__arg2);
        __builder.AddComponentParameter(__seq3, "Title", __arg3);
        __builder.AddComponentParameter(__seq4, "Validator", __arg4);
        __builder.AddComponentParameter(__seq5, "Mode", __arg5);
        __builder.AddComponentParameter(__seq6, "ModeChanged", __arg6);
        __builder.AddComponentParameter(__seq7, "Value", __arg7);
        __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
        __builder.AddComponentParameter(__seq9, "Key", __arg9);
        __builder.AddComponentParameter(__seq10, "KeyChanged", __arg10);
        __builder.AddComponentParameter(__seq11, "ChildContent", __arg11);
        // The callback casts the captured instance back to ShiftEntityForm<T> before handing it to
        // __arg12; it comes last because Blazor rejects parameters added after a non-attribute
        // frame.
        __builder.AddComponentReferenceCapture(__seq12, __value => __arg12((global::ShiftSoftware.ShiftBlazor.Components.ShiftEntityForm<T>)__value));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Opens a MudSelectItem&lt;T&gt; with a Value and the content shown for that option.
    /// </summary>
    public static void CreateMudSelectItem_1<T>(RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, RenderFragment __arg1)
    {
        __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Forwards every argument unchanged to CreateMudSelectItem_1, so both build the same tree at
    /// the sequence numbers given.
    /// </summary>
    public static void CreateMudSelectItem_2<T>(RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, RenderFragment __arg1)
        => CreateMudSelectItem_1(__builder, seq, __seq0, __arg0, __seq1, __arg1);

    /// <summary>
    /// Opens a MudTextFieldExtended&lt;T&gt;; For takes an expression naming the bound property,
    /// Lines sets how many text lines show, and Value with ValueChanged carry the edited value both
    /// ways.
    /// </summary>
    public static void CreateMudTextFieldExtended_3<T>(RenderTreeBuilder __builder, int seq, int __seq0, string __arg0, int __seq1, int __arg1,
        int __seq2, Expression<Func<T>> __arg2, int __seq3, T __arg3, int __seq4, EventCallback<T> __arg4)
    {
        __builder.OpenComponent<global::MudExtensions.MudTextFieldExtended<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Label", __arg0);
        __builder.AddComponentParameter(__seq1, "Lines", __arg1);
        __builder.AddComponentParameter(__seq2, "For", __arg2);
        __builder.AddComponentParameter(__seq3, "Value", __arg3);
        __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
        __builder.CloseComponent();
    }
}
