namespace Tickets.Shared.ConstantsAndLookups;

/// <summary>One name per ticket type: the chat hub's channel names and the ticket type sent to the backend.</summary>
public static class TicketTypes
{
    public const string CSI = "CSI";
    public const string LostAUIO = "LostAUIO";
    public const string TestDrive = "TestDrive";
    public const string ServiceBooking = "ServiceBooking";
    public const string SSC = "SSC";
    public const string VehicleQuotation = "VehicleQuotation";
    public const string VehicleEvaluation = "VehicleEvaluation";
    public const string VOC = "VOC";
    public const string ExternalLeads = "ExternalLeads";
    public const string AppointmentConfirmation = "AppointmentConfirmation";
    public const string ServiceReminder = "ServiceReminder";
    public const string GeneralTicket = "GeneralTicket";
}
