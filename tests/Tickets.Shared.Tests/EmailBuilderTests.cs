/*
 * Checks the HTML that the shared ticket DTOs build for e-mails, using GetSSCConfirmationEmail and
 * GetVOCMessage, each on a filled ticket and on an empty one. Each test asserts on substrings of
 * the returned markup. The VOC message also reads an IConfiguration, which is built in memory here
 * so that the link's base URL is known.
 */
using Microsoft.Extensions.Configuration;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using Tickets.Shared.DTOs.SSC;
using Tickets.Shared.DTOs.VOC;
using Tickets.Shared.Enums.VOC;
using Xunit;

namespace Tickets.Shared.Tests;

public class EmailBuilderTests
{
    [Fact]
    public void SSC_email_lists_the_filled_rows_with_their_repair_state()
    {
        // The three campaign slots cover the cases. The first is filled and repaired. The second
        // has a description but no code, so it must be left out. The third has no Repaired value
        // set, so it shows the default "Not repaired".
        var ticket = new SSCDTO
        {
            Name = "Sara <K>",
            VIN = "VIN123",
            FirstSCC_Code = "SSC-1", FirstSCC_Description = "Airbag", FirstSCC_Repaired = true,
            SecondSCC_Description = "no code, not listed",
            ThirdSCC_Code = "SSC-3", ThirdSCC_Description = "Brakes",
        };

        var email = ticket.GetSSCConfirmationEmail();

        // The name is HTML-encoded, so the angle brackets of "Sara <K>" come out as entities and
        // the name cannot open a tag in the mail.
        Assert.Contains("Sara &lt;K&gt;", email);
        Assert.Contains("<tr><td>SSC-1</td><td>Airbag</td><td>Repaired</td></tr>", email);
        Assert.Contains("<tr><td>SSC-3</td><td>Brakes</td><td>Not repaired</td></tr>", email);
        Assert.DoesNotContain("not listed", email);
    }

    [Fact]
    public void SSC_email_of_an_empty_ticket_has_no_rows()
    {
        // With no campaign code set, no table cell is written at all.
        Assert.DoesNotContain("<td>", new SSCDTO().GetSSCConfirmationEmail());
    }

    [Fact]
    public void VOC_message_shows_the_ticket_its_attachments_and_a_link_from_configuration()
    {
        // The expected link below is this base followed by VOCForm/{ID}.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["FrontEndBaseUrl"] = "https://tickets.example/" })
            .Build();
        var ticket = new VOCDTO
        {
            ID = "42",
            Name = "Omar",
            VOCType = VOCType.Suggestion,
            Message = "line 1\nline 2",
            Images = [new ShiftFileDTO { Name = "photo.jpg", Url = "https://files.example/photo.jpg" }],
        };

        var message = ticket.GetVOCMessage(configuration);

        Assert.Contains("(No. 42)", message);
        Assert.Contains("<td>Omar</td>", message);
        Assert.Contains("<td>Suggestion</td>", message);
        // The message's line breaks become <br/> tags.
        Assert.Contains("line 1<br/>line 2", message);
        Assert.Contains("<a href=\"https://files.example/photo.jpg\">photo.jpg</a>", message);
        Assert.Contains("<a href=\"https://tickets.example/VOCForm/42\">", message);
    }

    [Fact]
    public void VOC_message_of_an_empty_ticket_has_no_link_nor_attachments()
    {
        // An empty configuration has no FrontEndBaseUrl, and an empty ticket has no ID or images.
        // So no anchor may appear, and fields without a value must not be written as empty cells.
        var message = new VOCDTO().GetVOCMessage(new ConfigurationBuilder().Build());

        Assert.DoesNotContain("<a ", message);
        Assert.DoesNotContain("<td></td>", message);
    }
}
