// Stand-in for ShiftSoftware.ShiftBlazor (no registry here serves it): shows the forms' messages (server errors,
// saved, deleted) with MudBlazor's snackbar.
using MudBlazor;

namespace ShiftSoftware.ShiftBlazor.Services;

public class MessageService
{
    private readonly ISnackbar Snackbar;

    public MessageService(ISnackbar snackbar)
    {
        Snackbar = snackbar;
    }

    public void Success(string message) => Snackbar.Add(message, Severity.Success);

    public void Error(string message) => Snackbar.Add(message, Severity.Error);
}
