// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): the enums the pages pass to its components.
namespace ShiftSoftware.ShiftBlazor.Enums;

public enum FormModes
{
    View,
    Edit,
    Create,
    Archive,
}

public enum ModalOpenMode
{
    Dialog,
    Popup,
    TabsDialog,
    Replace,
}

public enum FormOnSaveAction
{
    ViewFormOnSave,
    CloseFormOnSave,
    CreateOrUpdateAndClose,
}
