using ShiftSoftware.TypeAuth.Core.Actions;

namespace SolsaTo.ActionTrees;

// Pages name these in full (SolsaTo.ActionTrees.Tickets.X): a class named Tickets must not be imported
// where code in the Tickets.* namespaces names Tickets.Shared.… the short way.
public static class Tickets
{
    public static readonly ReadWriteDeleteAction ServiceBooking = new("Service Booking");
    public static readonly ReadWriteDeleteAction AppointmentConfirmations = new("Appointment Confirmations");
    public static readonly ReadWriteDeleteAction ExternalLeads = new("External Leads");
    public static readonly ReadWriteDeleteAction LostAUIO = new("Lost AUIO");
    public static readonly ReadWriteDeleteAction ServiceReminders = new("Service Reminders");
    public static readonly ReadWriteDeleteAction CSI = new("CSI");
    public static readonly ReadWriteDeleteAction TestDrive = new("Test Drive");
    public static readonly ReadWriteDeleteAction SSC = new("SSC");
    public static readonly ReadWriteDeleteAction GeneralInquiry = new("General Inquiry");
    public static readonly ReadWriteDeleteAction VehicleQuotations = new("Vehicle Quotations");
    public static readonly ReadWriteDeleteAction VehicleEvaluation = new("Vehicle Evaluation");
}

public static class VOC
{
    public static readonly ReadWriteDeleteAction VOCAccess = new("VOC Access");
}
