namespace Tickets.Shared.ConstantsAndLookups;

public static class ServiceReminders
{
    /// <summary>
    /// Bodies of the Infobip WhatsApp templates, keyed by template name. Placeholders are numbered from {1}
    /// as in Infobip (the chat formats "{0}" + body with an empty string first, then the message's placeholders).
    /// </summary>
    public static readonly Dictionary<string, string> InfobipWhatsAppTemplateContent = new()
    {
        ["service_reminder_en"] = "Dear {1},\nYour vehicle {2} is due for its periodic service. Reply to this message to book an appointment at {3}.",
        ["service_reminder_ar"] = "عزيزي {1}،\nحان موعد الصيانة الدورية لسيارتك {2}. يرجى الرد على هذه الرسالة لحجز موعد في {3}.",
        ["appointment_confirmation_en"] = "Dear {1},\nThis is a reminder of your service appointment at {2} on {3}. Reply to confirm or to choose another date.",
        ["appointment_confirmation_ar"] = "عزيزي {1}،\nنذكركم بموعد صيانة سيارتكم في {2} بتاريخ {3}. يرجى الرد لتأكيد الموعد أو لاختيار موعد آخر.",
    };

    /// <summary>Whether each template is written right-to-left.</summary>
    public static readonly Dictionary<string, bool> RtlInfobipWhatsAppTemplates = new()
    {
        ["service_reminder_en"] = false,
        ["service_reminder_ar"] = true,
        ["appointment_confirmation_en"] = false,
        ["appointment_confirmation_ar"] = true,
    };
}
