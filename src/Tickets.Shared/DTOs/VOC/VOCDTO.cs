/*
 * VOC ticket data plus GetVOCMessage, which renders it as an HTML notice. The notice has a header
 * with the ticket number when ID is set, then a table of the non-blank details. It adds attachment
 * links from Images and a link to the ticket's VOCForm page. Each DTO value is HTML-encoded before
 * it is written.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftEntity.Core.Extensions;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.Enums;
using Tickets.Shared.Enums.VOC;

namespace Tickets.Shared.DTOs.VOC;

public class VOCDTO : TicketDTOBase
{
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public VOCType VOCType { get; set; }
    public VOCCategory VOCCategory { get; set; }
    public TicketSources TicketSource { get; set; }
    public ShiftEntitySelectDTO Department { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public string VIN { get; set; }
    public string Model { get; set; }
    public string ModelYear { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public int? Duration { get; set; }
    public TicketActions TicketAction { get; set; }
    public TicketPriority TicketPriority { get; set; }
    public TicketStatuses TicketStatus { get; set; }
    public string Message { get; set; }
    public List<ShiftFileDTO> Images { get; set; }

    /// <summary>
    /// The HTML e-mail sent when the ticket was created: the ticket's details, its attachments and a link to the
    /// ticket's form. The link starts with the configuration value "FrontEndBaseUrl" (relative when it is missing).
    /// </summary>
    public string GetVOCMessage(IConfiguration configuration)
    {
        var html = new StringBuilder();
        html.Append($"<p>A new VOC ticket was created{(string.IsNullOrWhiteSpace(ID) ? "" : $" (No. {WebUtility.HtmlEncode(ID)})")}.</p>");
        html.Append("<table border=\"1\" cellpadding=\"5\" style=\"border-collapse: collapse;\">");

        // A local helper that appends to html. It skips null or whitespace values so blank fields
        // leave no empty row. It replaces line breaks with <br/> after encoding so the tags
        // survive; for example, "Hi\nthere" becomes "Hi<br/>there".
        void Row(string label, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                html.Append($"<tr><th style=\"text-align:start\">{label}</th><td>{WebUtility.HtmlEncode(value).Replace("\n", "<br/>")}</td></tr>");
        }

        Row("Name", Name);
        Row("Phone", Phone);
        Row("Email", Email);
        Row("Address", Address);
        Row("VIN", VIN);
        Row("Model", Model);
        Row("Model Year", ModelYear);
        // CompanyBranch may be null; the null-conditional then yields null and Row drops the line.
        Row("Assigned To", CompanyBranch?.Text);
        Row("VOC Type", VOCType.Describe());
        Row("VOC Category", VOCCategory.Describe());
        Row("Priority", TicketPriority.Describe());
        Row("Message", Message);
        html.Append("</table>");

        // This is false for both a null and an empty list, so neither writes the Attachments
        // heading.
        if (Images?.Count > 0)
        {
            html.Append("<p>Attachments:</p><ul>");
            foreach (var image in Images)
                html.Append($"<li><a href=\"{WebUtility.HtmlEncode(image.Url)}\">{WebUtility.HtmlEncode(image.Name)}</a></li>");
            html.Append("</ul>");
        }

        // There is no link without an ID, because the form path ends with it. A null configuration
        // is treated the same as a missing key.
        if (!string.IsNullOrWhiteSpace(ID))
            html.Append($"<p><a href=\"{WebUtility.HtmlEncode((configuration?["FrontEndBaseUrl"] ?? "").AddUrlPath("VOCForm", ID))}\">Open the ticket</a></p>");

        return html.ToString();
    }
}
