/*
 * SSC ticket data plus six fixed rows of campaign fields. Each row has a code, a description, an
 * op code, three parts with availability flags, and a repaired flag. GetSSCConfirmationEmail turns
 * the rows into the customer's HTML e-mail. It reads only code, description and repaired, skips
 * rows whose code is blank, and HTML-encodes each DTO value it writes.
 */
using System.Net;
using System.Text;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using SolsaTo.Models.Enums;
using Tickets.Shared.Enums;

namespace Tickets.Shared.DTOs.SSC;

public class SSCDTO : TicketDTOBase
{
    public string VIN { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public Languages Language { get; set; }
    public ShiftEntitySelectDTO City { get; set; }
    public ShiftEntitySelectDTO CompanyBranch { get; set; }
    public ShiftEntitySelectDTO Team { get; set; }
    public TicketSources TicketSource { get; set; }
    public TicketPriority TicketPriority { get; set; }

    // The six SSC (special service campaign) rows of the form's table.
    public string FirstSCC_Code { get; set; }
    public string FirstSCC_Description { get; set; }
    public string FirstSCC_OpCode { get; set; }
    /// <summary>
    /// The part numbers, their Available flags and the op code never reach GetSSCConfirmationEmail;
    /// only code, description and repaired are used there.
    /// </summary>
    public string FirstSCC_Part1 { get; set; }
    public bool FirstSCC_Part1Available { get; set; }
    public string FirstSCC_Part2 { get; set; }
    public bool FirstSCC_Part2Available { get; set; }
    public string FirstSCC_Part3 { get; set; }
    public bool FirstSCC_Part3Available { get; set; }
    /// <summary>
    /// Printed as "Repaired" or "Not repaired". A row whose code is blank is skipped whatever this
    /// flag says.
    /// </summary>
    public bool FirstSCC_Repaired { get; set; }

    /// <summary>
    /// The second row has the same ten fields as the first; the rows below repeat the pattern up to
    /// the sixth.
    /// </summary>
    public string SecondSCC_Code { get; set; }
    public string SecondSCC_Description { get; set; }
    public string SecondSCC_OpCode { get; set; }
    public string SecondSCC_Part1 { get; set; }
    public bool SecondSCC_Part1Available { get; set; }
    public string SecondSCC_Part2 { get; set; }
    public bool SecondSCC_Part2Available { get; set; }
    public string SecondSCC_Part3 { get; set; }
    public bool SecondSCC_Part3Available { get; set; }
    public bool SecondSCC_Repaired { get; set; }

    public string ThirdSCC_Code { get; set; }
    public string ThirdSCC_Description { get; set; }
    public string ThirdSCC_OpCode { get; set; }
    public string ThirdSCC_Part1 { get; set; }
    public bool ThirdSCC_Part1Available { get; set; }
    public string ThirdSCC_Part2 { get; set; }
    public bool ThirdSCC_Part2Available { get; set; }
    public string ThirdSCC_Part3 { get; set; }
    public bool ThirdSCC_Part3Available { get; set; }
    public bool ThirdSCC_Repaired { get; set; }

    public string FourthSCC_Code { get; set; }
    public string FourthSCC_Description { get; set; }
    public string FourthSCC_OpCode { get; set; }
    public string FourthSCC_Part1 { get; set; }
    public bool FourthSCC_Part1Available { get; set; }
    public string FourthSCC_Part2 { get; set; }
    public bool FourthSCC_Part2Available { get; set; }
    public string FourthSCC_Part3 { get; set; }
    public bool FourthSCC_Part3Available { get; set; }
    public bool FourthSCC_Repaired { get; set; }

    public string FifthSCC_Code { get; set; }
    public string FifthSCC_Description { get; set; }
    public string FifthSCC_OpCode { get; set; }
    public string FifthSCC_Part1 { get; set; }
    public bool FifthSCC_Part1Available { get; set; }
    public string FifthSCC_Part2 { get; set; }
    public bool FifthSCC_Part2Available { get; set; }
    public string FifthSCC_Part3 { get; set; }
    public bool FifthSCC_Part3Available { get; set; }
    public bool FifthSCC_Repaired { get; set; }

    public string SixthSCC_Code { get; set; }
    public string SixthSCC_Description { get; set; }
    public string SixthSCC_OpCode { get; set; }
    public string SixthSCC_Part1 { get; set; }
    public bool SixthSCC_Part1Available { get; set; }
    public string SixthSCC_Part2 { get; set; }
    public bool SixthSCC_Part2Available { get; set; }
    public string SixthSCC_Part3 { get; set; }
    public bool SixthSCC_Part3Available { get; set; }
    public bool SixthSCC_Repaired { get; set; }

    /// <summary>
    /// The HTML e-mail the customer receives when the ticket is resolved: one table row per filled SSC row,
    /// saying whether that campaign was repaired.
    /// </summary>
    public string GetSSCConfirmationEmail()
    {
        // Gathers the six rows in form order so one loop can render them. A row added to the DTO
        // shows in the e-mail only once it has a tuple here.
        var rows = new (string Code, string Description, bool Repaired)[]
        {
            (FirstSCC_Code, FirstSCC_Description, FirstSCC_Repaired),
            (SecondSCC_Code, SecondSCC_Description, SecondSCC_Repaired),
            (ThirdSCC_Code, ThirdSCC_Description, ThirdSCC_Repaired),
            (FourthSCC_Code, FourthSCC_Description, FourthSCC_Repaired),
            (FifthSCC_Code, FifthSCC_Description, FifthSCC_Repaired),
            (SixthSCC_Code, SixthSCC_Description, SixthSCC_Repaired)
        };

        var html = new StringBuilder();
        // Name and VIN are HTML-encoded because they are free text. For example, a name "A<B" is
        // written as "A&lt;B". A null value encodes to null and is written as nothing.
        html.Append($"<p>Dear {WebUtility.HtmlEncode(Name)},</p>");
        html.Append($"<p>The service campaigns of your vehicle (VIN: {WebUtility.HtmlEncode(VIN)}) were handled as follows:</p>");
        html.Append("<table border=\"1\" cellpadding=\"5\" style=\"border-collapse: collapse;\">");
        html.Append("<thead><tr><th>SSC Code</th><th>Description</th><th>Status</th></tr></thead><tbody>");

        // Rows with a null, empty or whitespace-only code are left out. For example, with only the
        // first two codes filled, the body has two rows. With no code filled, the table keeps only
        // its header.
        foreach (var row in rows.Where(x => !string.IsNullOrWhiteSpace(x.Code)))
            html.Append($"<tr><td>{WebUtility.HtmlEncode(row.Code)}</td><td>{WebUtility.HtmlEncode(row.Description)}</td><td>{(row.Repaired ? "Repaired" : "Not repaired")}</td></tr>");

        html.Append("</tbody></table>");
        html.Append("<p>Thank you for your trust.</p>");

        return html.ToString();
    }
}
