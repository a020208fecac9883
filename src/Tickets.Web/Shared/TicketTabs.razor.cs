/*
 * Renders a ticket as a set of tabs: ticket info, an events grid, a live chat, and any extra tabs
 * the parent supplies. The chat uses a SignalR hub connection that exists only while the chat tab
 * is selected. ActivePanelIndexChanged opens it through ConnectSignalR and disposes it when
 * another tab is chosen, and DisposeAsync with the Disposed flag ends pending retries. Hub
 * callbacks merge incoming JSON messages into the shared messages list by id and update the
 * ticket's agent assignment, then call StateHasChanged so BuildChat redraws. Sending and
 * reassignment go back over the same connection, and SendMessage first adds a local placeholder
 * that a server message with the same id would replace.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Newtonsoft.Json.Linq;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Enums;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftEntity.Core.Extensions;
using ShiftSoftware.ShiftEntity.Model.Dtos;
using ShiftSoftware.ShiftIdentity.Blazor;
using ShiftSoftware.TypeAuth.Core.Actions;
using System.Linq.Expressions;
using System.Net;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs;
using Tickets.Shared.Enums;
using Action = ShiftSoftware.TypeAuth.Core.Actions.Action;

namespace Tickets.Web.Shared;

/// <summary>
/// Generic over the event list DTO so one tab set can serve several ticket types. TEventListDTO
/// must expose TicketID, the two dates, old and new status, event type, event status, UserID and
/// Description, because the event columns built below read them.
/// </summary>
public class TicketTabs<TEventListDTO> : ComponentBase, IAsyncDisposable
    where TEventListDTO : TicketEventListDTOBase, ITicketEventListDTO, new()
{
    /// <summary>
    /// Used by every pending or connecting indicator in the chat; together with the spin-icon CSS
    /// class it is drawn as a spinner.
    /// </summary>
    const string SpinIcon = Icons.Material.Filled.Cached;
    /// <summary>
    /// Marks the bot: it is the thumb of the assignment switch and the avatar of outbound
    /// conversation messages.
    /// </summary>
    const string BotIcon = Icons.Material.Outlined.Android;

    [Parameter]
    public RenderFragment? TicketInfo { get; set; }

    [Parameter]
    public RenderFragment? AdditionalTabs { get; set; }

    [Parameter]
    public TicketDTOBase? TheItem { get; set; }

    [Parameter]
    public Action? Action { get; set; }

    /// <summary>
    /// When null, the Events tab is left out, which moves the chat tab from index 2 to 1 (see
    /// chatTabIndex).
    /// </summary>
    [Parameter]
    public string? EventEntitySet { get; set; }

    [Inject]
    IDialogService DialogService { get; set; } = default!;

    /// <summary>
    /// Combined with the ticket ID to name the hub events this component listens to, and sent with
    /// every hub request.
    /// </summary>
    [Parameter]
    public string? TicketTypeName { get; set; }

    /// <summary>
    /// Raw JSON messages from the hub plus local placeholders, in arrival order. BuildChat renders
    /// them as they are, and the hub handler upserts them by their id field.
    /// </summary>
    List<JToken> messages = new List<JToken>();
    /// <summary>
    /// Text of the chat input. It is bound on every keystroke and cleared after a successful send
    /// or any confirmed assignment change.
    /// </summary>
    string ChatMessageInput = "";

    /// <summary>
    /// Set only while the chat tab is active. Its State drives the connection chip and whether the
    /// input and the Send button are enabled.
    /// </summary>
    private HubConnection? hubConnection;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabs>(0);
        builder.AddComponentParameter(1, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, ActivePanelIndexChanged));
        // Tab headers are hidden for an item without an ID, so a ticket that is not yet saved
        // shows only its info content.
        builder.AddComponentParameter(2, "TabHeaderClass", string.IsNullOrWhiteSpace(TheItem?.ID) ? "hidden" : "");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    /// <summary>
    /// Panel order fixes the indices that chatTabIndex relies on: Ticket is 0, Events (when
    /// present) is 1, and Chat follows. Events and Chat both need a saved ticket ID because both
    /// query by it. Sequence numbers are fixed per source position, as render tree diffing
    /// requires, even where a panel is skipped.
    /// </summary>
    void BuildTabPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabPanel>(4);
        builder.AddComponentParameter(5, "Text", "Ticket");
        builder.AddComponentParameter(6, "Icon", Icons.Material.Outlined.Info);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(tabBuilder => tabBuilder.AddContent(8, TicketInfo)));
        builder.CloseComponent();

        if (EventEntitySet != null && !string.IsNullOrWhiteSpace(TheItem?.ID))
        {
            builder.OpenComponent<MudTabPanel>(9);
            builder.AddComponentParameter(10, "Text", "Events");
            builder.AddComponentParameter(11, "Icon", Icons.Material.Outlined.CalendarMonth);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildEventsTab);
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(TheItem?.ID))
        {
            builder.OpenComponent<MudTabPanel>(97);
            builder.AddComponentParameter(98, "Text", "Chat");
            builder.AddComponentParameter(99, "Icon", Icons.Material.Outlined.Chat);
            builder.AddAttribute(100, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<MudPaper>(101);
                tabBuilder.AddComponentParameter(102, "class", "chat");
                tabBuilder.AddAttribute(103, "ChildContent", (RenderFragment)BuildChat);
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Extra panels are appended after Chat, so they never shift the chat tab's index.
        if (AdditionalTabs != null)
            builder.AddContent(239, AdditionalTabs);
    }

    /// <summary>
    /// Shows up to 100 events per page in a dense list with adding and the delete filter turned
    /// off, gated by the Action parameter.
    /// </summary>
    void BuildEventsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShiftList<TEventListDTO>>(13);
        builder.AddComponentParameter(14, "EntitySet", EventEntitySet);
        builder.AddComponentParameter(15, "Title", "Events");
        builder.AddComponentParameter(16, "TypeAuthAction", Action);
        builder.AddComponentParameter(17, "PageSize", 100);
        builder.AddComponentParameter(18, "DisableAdd", true);
        builder.AddComponentParameter(19, "DisableDeleteFilter", true);
        builder.AddComponentParameter(20, "Dense", true);
        builder.AddAttribute(21, "ChildContent", (RenderFragment)BuildEventColumns);
        builder.CloseComponent();
    }

    void BuildEventColumns(RenderTreeBuilder builder)
    {
        // The filter restricts the list to events whose TicketID equals this ticket's ID. TheItem!
        // holds here because this tab is only built when the ID is not blank.
        builder.OpenComponent<FilterComponent<TEventListDTO, string>>(22);
        builder.AddComponentParameter(23, "Property", (Expression<Func<TEventListDTO, string>>)(x => x.TicketID));
        builder.AddComponentParameter(24, "Operator", ODataOperator.Equal);
        builder.AddComponentParameter(25, "Value", TheItem!.ID);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, string>>(27);
        builder.AddComponentParameter(28, "Property", (Expression<Func<TEventListDTO, string>>)(x => x.TicketID));
        builder.AddComponentParameter(29, "Title", "Ticket");
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, DateTimeOffset>>(31);
        builder.AddComponentParameter(32, "Property", (Expression<Func<TEventListDTO, DateTimeOffset>>)(x => x.InsertDate));
        builder.AddComponentParameter(33, "Format", "F");
        builder.AddComponentParameter(34, "Title", "Insert Date");
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, DateTimeOffset>>(36);
        builder.AddComponentParameter(37, "Property", (Expression<Func<TEventListDTO, DateTimeOffset>>)(x => x.EventDate));
        builder.AddComponentParameter(38, "Format", "F");
        builder.AddComponentParameter(39, "Title", "Event Date");
        builder.CloseComponent();

        // Both status columns show a chip only when the status has a value, so events that did not
        // change the status get an empty cell.
        builder.OpenComponent<PropertyColumn<TEventListDTO, TicketStatuses?>>(41);
        builder.AddComponentParameter(42, "Property", (Expression<Func<TEventListDTO, TicketStatuses?>>)(x => x.OldStatus));
        builder.AddComponentParameter(43, "Title", "Old Ticket Status");
        builder.AddComponentParameter(44, "CellTemplate", (RenderFragment<CellContext<TEventListDTO>>)(context => cellBuilder =>
        {
            if (context.Item.OldStatus.HasValue)
            {
                cellBuilder.OpenComponent<TicketStatusChip>(45);
                cellBuilder.AddComponentParameter(46, "TicketStatus", context.Item.OldStatus);
                cellBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, TicketStatuses?>>(48);
        builder.AddComponentParameter(49, "Property", (Expression<Func<TEventListDTO, TicketStatuses?>>)(x => x.NewStatus));
        builder.AddComponentParameter(50, "Title", "New Ticket Status");
        builder.AddComponentParameter(51, "CellTemplate", (RenderFragment<CellContext<TEventListDTO>>)(context => cellBuilder =>
        {
            if (context.Item.NewStatus.HasValue)
            {
                cellBuilder.OpenComponent<TicketStatusChip>(52);
                cellBuilder.AddComponentParameter(53, "TicketStatus", context.Item.NewStatus);
                cellBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // Event type and event status are shown as their Describe() text inside a small chip.
        builder.OpenComponent<PropertyColumn<TEventListDTO, TicketEventTypes>>(55);
        builder.AddComponentParameter(56, "Property", (Expression<Func<TEventListDTO, TicketEventTypes>>)(x => x.EventType));
        builder.AddComponentParameter(57, "Title", "Event Type");
        builder.AddComponentParameter(58, "CellTemplate", (RenderFragment<CellContext<TEventListDTO>>)(context => cellBuilder =>
        {
            cellBuilder.OpenComponent<MudChip<TEventListDTO>>(59);
            cellBuilder.AddComponentParameter(60, "Size", Size.Small);
            cellBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(62, context.Item.EventType.Describe())));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, TicketEventStatuses>>(64);
        builder.AddComponentParameter(65, "Property", (Expression<Func<TEventListDTO, TicketEventStatuses>>)(x => x.TicketEventStatus));
        builder.AddComponentParameter(66, "Title", "Event Status");
        builder.AddComponentParameter(67, "CellTemplate", (RenderFragment<CellContext<TEventListDTO>>)(context => cellBuilder =>
        {
            cellBuilder.OpenComponent<MudChip<TEventListDTO>>(68);
            cellBuilder.AddComponentParameter(69, "Size", Size.Small);
            cellBuilder.AddAttribute(70, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(71, context.Item.TicketEventStatus.Describe())));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Resolves each event's UserID against the IdentityPublicUser entity set, served from the
        // address configured under ShiftIdentity:BaseUrl.
        builder.OpenComponent<ForeignColumn<TEventListDTO, string, PublicUserListDTO>>(73);
        builder.AddComponentParameter(74, "Title", "User");
        builder.AddComponentParameter(75, "EntitySet", "IdentityPublicUser");
        builder.AddComponentParameter(76, "BaseUrl", Configuration.GetValue<string>("ShiftIdentity:BaseUrl"));
        builder.AddComponentParameter(77, "Property", (Expression<Func<TEventListDTO, string>>)(x => x.UserID));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TEventListDTO, string>>(79);
        builder.AddComponentParameter(80, "Property", (Expression<Func<TEventListDTO, string>>)(x => x.Description));
        builder.AddComponentParameter(81, "Title", "Message");
        builder.AddComponentParameter(82, "CellTemplate", (RenderFragment<CellContext<TEventListDTO>>)(context => cellBuilder =>
        {
            // An event with a description gets a message icon whose tooltip holds the text; an
            // event without one gets an empty cell.
            if (context.Item.Description != null)
            {
                cellBuilder.OpenComponent<MudTooltip>(83);
                cellBuilder.AddComponentParameter(84, "Color", Color.Default);
                cellBuilder.AddComponentParameter(85, "Placement", Placement.Start);
                cellBuilder.AddComponentParameter(86, "Class", "mud-paper mud-elevation-8 px-3 py-3");
                cellBuilder.AddComponentParameter(87, "Style", "background-color:white; color:black; min-width:400px; justify-content:start; text-align:start;");
                cellBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudIconButton>(89);
                    tooltipBuilder.AddComponentParameter(90, "Icon", Icons.Material.Filled.Message);
                    tooltipBuilder.AddComponentParameter(91, "Color", Color.Info);
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.AddAttribute(92, "TooltipContent", (RenderFragment)(tooltipBuilder =>
                {
                    // Each '\n'-separated line becomes its own MudText, so line breaks in the
                    // description show in the tooltip.
                    foreach (var line in context.Item.Description.Split('\n'))
                    {
                        tooltipBuilder.OpenComponent<MudText>(93);
                        tooltipBuilder.AddComponentParameter(94, "Typo", Typo.body2);
                        tooltipBuilder.AddAttribute(95, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(96, line)));
                        tooltipBuilder.CloseComponent();
                    }
                }));
                cellBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws the header (customer name and phone, bot switch, connection chip), the message list,
    /// and the footer with the input and Send button. It reads TheItem, messages, hubConnection and
    /// the two flags ChangingAssignment and ConnectingToSignalR. TheItem! is assumed non-null,
    /// which holds because the chat tab is only built for an item with an ID.
    /// </summary>
    void BuildChat(RenderTreeBuilder builder)
    {
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "chat-header");

        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "customer-info");
        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "avatar");
        builder.OpenElement(110, "span");
        // The avatar letter is the first character of the customer name, or nothing when the name
        // is null or empty.
        builder.AddContent(111, TheItem?.Name?.FirstOrDefault());
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(113, "div");
        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "class", "name");
        builder.OpenElement(116, "strong");
        builder.AddContent(117, TheItem?.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "phone");
        builder.AddContent(121, TheItem?.Phone);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(123, "div");
        builder.AddAttribute(124, "class", "agent-info");
        // A spinner is shown while a reassignment request waits for the server's
        // AssignedToAgentChanged event.
        if (ChangingAssignment)
        {
            builder.OpenComponent<MudIcon>(125);
            builder.AddComponentParameter(126, "Color", Color.Info);
            builder.AddComponentParameter(127, "Class", "spin-icon");
            builder.AddComponentParameter(128, "Size", Size.Small);
            builder.AddComponentParameter(129, "Icon", SpinIcon);
            builder.CloseComponent();
        }
        // Cascades ParentReadOnly as false so the switch stays editable even when an outer
        // component cascades read-only.
        builder.OpenComponent<CascadingValue<bool>>(130);
        builder.AddComponentParameter(131, "Value", false);
        builder.AddComponentParameter(132, "Name", "ParentReadOnly");
        builder.AddAttribute(133, "ChildContent", (RenderFragment)(switchBuilder =>
        {
            switchBuilder.OpenComponent<MudSwitch<bool>>(134);
            switchBuilder.AddComponentParameter(135, "Disabled", ChangingAssignment);
            // The switch is on when the bot owns the conversation, hence the negation. Its value
            // is not changed locally: AssignedToBotCheckChanged asks the server, and
            // TheItem.AssignedToAgent only changes when the hub reports the new value.
            switchBuilder.AddComponentParameter(136, "Value", !TheItem!.AssignedToAgent);
            switchBuilder.AddComponentParameter(137, "ValueChanged", EventCallback.Factory.Create<bool>(this, AssignedToBotCheckChanged));
            switchBuilder.AddComponentParameter(138, "Color", Color.Info);
            switchBuilder.AddComponentParameter(139, "ThumbIcon", BotIcon);
            switchBuilder.AddComponentParameter(140, "ThumbIconColor", Color.Default);
            switchBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(142, "Assigned to Bot")));
            switchBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "connection-info");
        // The ConnectingToSignalR flag keeps the Connecting chip visible during ConnectSignalR's
        // one-second settle delay, even after the hub already reports Connected. When there is no
        // connection object and the flag is clear, no chip is drawn.
        if (hubConnection?.State == HubConnectionState.Connecting || hubConnection?.State == HubConnectionState.Reconnecting || ConnectingToSignalR)
        {
            builder.OpenComponent<MudChip<string>>(146);
            builder.AddComponentParameter(147, "Class", "spin-icon");
            builder.AddComponentParameter(148, "Icon", SpinIcon);
            builder.AddComponentParameter(149, "Color", Color.Warning);
            builder.AddAttribute(150, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(151, "Connecting")));
            builder.CloseComponent();
        }
        else if (hubConnection?.State == HubConnectionState.Disconnected)
        {
            builder.OpenComponent<MudChip<string>>(152);
            builder.AddComponentParameter(153, "Icon", Icons.Material.Filled.LinkOff);
            builder.AddComponentParameter(154, "Color", Color.Error);
            builder.AddAttribute(155, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(156, "Disconnected")));
            builder.CloseComponent();
        }
        else if (hubConnection?.State == HubConnectionState.Connected)
        {
            builder.OpenComponent<MudChip<string>>(157);
            builder.AddComponentParameter(158, "Icon", Icons.Material.Filled.SignalCellularAlt);
            builder.AddComponentParameter(159, "Color", Color.Success);
            builder.AddAttribute(160, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(161, "Connected")));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(163, "div");
        builder.AddAttribute(164, "class", "chat-body");
        // Each message is drawn by the branch that matches its api field; any other api value
        // draws nothing. Every message must carry api and messageDate, and each branch reads
        // further fields without null checks.
        foreach (var message in messages)
        {
            // This shape covers outbound messages, including the placeholders from SendMessage:
            // plain text in whatsApp.text, or a template name with body placeholders.
            if (message["api"].ToObject<string>() == "infobip-omni-failover")
            {
                string? text = null;
                bool isRtl = false;

                if (message["whatsApp"] != null && message["whatsApp"]["text"] != null)
                    text = message["whatsApp"]["text"].ToObject<string>();

                if (message["whatsApp"] != null && message["whatsApp"]["templateName"] != null)
                {
                    var templateName = message["whatsApp"]["templateName"].ToObject<string>();
                    var placeholders = message["whatsApp"]["mediaTemplateData"]["body"]["placeholders"].ToArray().Select(x => x.ToObject<string>()).ToList();
                    // Placeholders are shifted by one. An empty string goes in at index 0 and
                    // "{0}" is prefixed to the template, so index 0 renders as nothing and the
                    // template's {1} takes the first placeholder. Example: ["X","Y"] becomes
                    // ["","X","Y"], and a template "{1} at {2}" formats to "X at Y". The template
                    // name must be a key in both ServiceReminders dictionaries.
                    placeholders.Insert(0, "");
                    text = string.Format("{0}" + ServiceReminders.InfobipWhatsAppTemplateContent[templateName], placeholders.ToArray());
                    isRtl = ServiceReminders.RtlInfobipWhatsAppTemplates[templateName];
                }

                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "message-bubble-wrapper outbound selrozo");
                builder.AddMarkupContent(167, "<div class=\"message-avatar\"><img src=\"imgs/selrozo-logo.svg\" style=\"max-width:70%;\"></div>");

                builder.OpenElement(168, "div");
                // isLocalMessage marks a placeholder added by SendMessage and gives it the
                // local-message style.
                builder.AddAttribute(169, "class", "message-bubble " + (message["isLocalMessage"] != null ? "local-message" : ""));
                if (text != null)
                {
                    builder.OpenElement(170, "span");
                    builder.AddAttribute(171, "class", "message-text " + (isRtl ? "rtl" : ""));
                    // The text is HTML-encoded first, so only the <br/> tags inserted for line
                    // breaks render as markup.
                    builder.AddContent(172, new MarkupString(WebUtility.HtmlEncode(text).Replace("\n", "<br/>")));
                    builder.CloseElement();
                }

                builder.OpenElement(173, "span");
                builder.AddAttribute(174, "class", "message-date");
                // Converted to the browser's local zone and shown as year-month-day with a 12-hour
                // clock and AM/PM.
                builder.AddContent(175, message["messageDate"].ToObject<DateTimeOffset>().ToLocalTime().ToString("yyyy-MM-dd hh:mm:ss tt"));
                builder.CloseElement();

                builder.OpenElement(177, "span");
                builder.AddAttribute(178, "class", "message-status");
                // Without _ts the message counts as pending: a local placeholder shows a clock and
                // any other message shows a spinner. With _ts, delivered true takes priority over
                // rejected true, and a message with neither shows a single check.
                if (message["_ts"] == null)
                {
                    if (message["isLocalMessage"] != null)
                    {
                        builder.OpenComponent<MudIcon>(179);
                        builder.AddComponentParameter(180, "Size", Size.Small);
                        builder.AddComponentParameter(181, "Icon", Icons.Material.Outlined.Schedule);
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<MudIcon>(182);
                        builder.AddComponentParameter(183, "Class", "spin-icon");
                        builder.AddComponentParameter(184, "Size", Size.Small);
                        builder.AddComponentParameter(185, "Icon", SpinIcon);
                        builder.CloseComponent();
                    }
                }
                else if (message["delivered"] != null && message["delivered"].ToObject<bool>())
                {
                    builder.OpenComponent<MudIcon>(186);
                    builder.AddComponentParameter(187, "Size", Size.Small);
                    builder.AddComponentParameter(188, "Icon", Icons.Material.Filled.LibraryAddCheck);
                    builder.CloseComponent();
                }
                else if (message["rejected"] != null && message["rejected"].ToObject<bool>())
                {
                    builder.OpenComponent<MudIcon>(189);
                    builder.AddComponentParameter(190, "Size", Size.Small);
                    builder.AddComponentParameter(191, "Icon", Icons.Material.Filled.SmsFailed);
                    builder.AddComponentParameter(192, "Color", Color.Error);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudIcon>(193);
                    builder.AddComponentParameter(194, "Size", Size.Small);
                    builder.AddComponentParameter(195, "Icon", Icons.Material.Outlined.Check);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            else if (message["api"].ToObject<string>() == "infobip-conversations")
            {
                string? text = null;
                string? imageUrl = null;
                var contentType = message["contentType"].ToObject<string>();

                if (contentType == "TEXT")
                    text = message["content"]["text"].ToObject<string>();
                else if (contentType == "INTERACTIVE")
                    text = message["content"]["interactive"]["body"]["text"].ToObject<string>();
                else if (contentType == "INTERACTIVE_BUTTON_REPLY")
                    text = message["content"]["title"].ToObject<string>();
                else if (contentType == "IMAGE")
                    imageUrl = message["content"]["url"].ToObject<string>();
                else if (contentType == "INTERACTIVE_LIST_REPLY")
                    text = message["content"]["title"].ToObject<string>();

                builder.OpenElement(196, "div");
                // Only INBOUND gets the inbound style, and every other direction is styled as an
                // outbound bot message. The bot avatar, however, is added only when the direction
                // is exactly OUTBOUND.
                builder.AddAttribute(197, "class", "message-bubble-wrapper " + (message["direction"].ToObject<string>() == "INBOUND" ? "inbound" : "outbound bot"));

                if (message["direction"].ToObject<string>() == "OUTBOUND")
                {
                    builder.OpenElement(198, "div");
                    builder.AddAttribute(199, "class", "message-avatar");
                    builder.OpenComponent<MudIcon>(200);
                    builder.AddComponentParameter(201, "Icon", BotIcon);
                    builder.AddComponentParameter(202, "Color", Color.Default);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenElement(203, "div");
                builder.AddAttribute(204, "class", "message-bubble " + (imageUrl != null ? "img-message" : ""));
                if (text != null)
                {
                    builder.OpenElement(205, "span");
                    builder.AddAttribute(206, "class", "message-text");
                    builder.AddContent(207, new MarkupString(WebUtility.HtmlEncode(text).Replace("\n", "<br/>")));
                    builder.CloseElement();
                }
                if (imageUrl != null)
                {
                    builder.OpenElement(208, "img");
                    builder.AddAttribute(209, "class", "message-img");
                    builder.AddAttribute(210, "src", imageUrl);
                    builder.CloseElement();
                }
                builder.OpenElement(211, "span");
                builder.AddAttribute(212, "class", "message-date");
                builder.AddContent(213, message["messageDate"].ToObject<DateTimeOffset>().ToLocalTime().ToString("yyyy-MM-dd hh:mm:ss tt"));
                builder.CloseElement();
                builder.CloseElement();

                // Interactive prompts also list their choices below the bubble. Buttons are used
                // when present; otherwise the rows of the first section only. The titles are plain
                // divs with no click handler.
                if (contentType == "INTERACTIVE" && message["content"]["interactive"]["action"] != null)
                {
                    var interactiveAction = message["content"]["interactive"]["action"];
                    JToken[]? actionItems = null;

                    // ToObject<object>() returns null for a JSON null, so a "buttons": null field
                    // falls through to sections.
                    if (interactiveAction["buttons"] != null && interactiveAction["buttons"].ToObject<object>() != null)
                        actionItems = interactiveAction["buttons"].ToArray();
                    else if (interactiveAction["sections"] != null)
                        actionItems = Enumerable.First(interactiveAction["sections"]!)["rows"].ToArray();

                    if (actionItems != null)
                    {
                        builder.OpenElement(214, "div");
                        builder.AddAttribute(215, "class", "action-buttons-wrapper");
                        foreach (var actionItem in actionItems)
                        {
                            builder.OpenElement(216, "div");
                            builder.AddAttribute(217, "class", "action-button");
                            builder.AddContent(218, actionItem["title"]);
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }
        }
        builder.CloseElement();

        builder.OpenElement(220, "div");
        builder.AddAttribute(221, "class", "chat-footer");
        builder.OpenElement(222, "input");
        // Typing is blocked unless the hub is connected and the ticket is assigned to an agent;
        // when the bot owns the chat, the placeholder text explains why.
        builder.AddAttribute(223, "disabled", hubConnection?.State != HubConnectionState.Connected || !TheItem!.AssignedToAgent);
        builder.AddAttribute(224, "readonly", hubConnection?.State != HubConnectionState.Connected || !TheItem!.AssignedToAgent);
        builder.AddAttribute(225, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, MessageInputKeyDown));
        builder.AddAttribute(226, "class", "chat-input");
        builder.AddAttribute(227, "placeholder", !TheItem!.AssignedToAgent ? "Conversations are assigned to ChatBot. Toggle to be able to send messages." : "Type a message here");
        // Two-way binding on every keystroke: oninput writes ChatMessageInput back, and
        // SetUpdatesAttributeName tells the renderer that the browser updates value itself.
        builder.AddAttribute(228, "value", BindConverter.FormatValue(ChatMessageInput));
        builder.AddAttribute(229, "oninput", EventCallback.Factory.CreateBinder(this, value => ChatMessageInput = value, ChatMessageInput));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenComponent<MudButton>(231);
        // Send is enabled only for non-blank text over a live connection.
        builder.AddComponentParameter(232, "Disabled", ChatMessageInput.Trim().Length == 0 || hubConnection?.State != HubConnectionState.Connected);
        builder.AddComponentParameter(233, "StartIcon", Icons.Material.Outlined.Send);
        builder.AddComponentParameter(234, "Color", Color.Error);
        builder.AddComponentParameter(235, "Style", "padding: 10px 15px;");
        builder.AddComponentParameter(236, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SendMessage));
        builder.AddAttribute(237, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(238, "Send")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Records the selected tab, then opens the hub when the chat tab is entered without a
    /// connection. In every other case, an existing connection is disposed and cleared. Messages
    /// remain in the list, so returning to chat requests history using the newest date already
    /// held.
    /// </summary>
    async Task ActivePanelIndexChanged(int index)
    {
        ActiveTabIndex = index;

        if(index == chatTabIndex && hubConnection is null)
        {
            await ConnectSignalR();
        }
        else if(hubConnection is not null)
        {
            await hubConnection.DisposeAsync();
            hubConnection = null;
        }
    }

    protected override async Task OnInitializedAsync()
    {
       
    }

    /// <summary>
    /// ConnectingToSignalR is set for a whole connect attempt; Disposed stops retry loops after
    /// disposal; ChangingAssignment is true from a reassignment request until the server confirms
    /// it or the send fails.
    /// </summary>
    bool ConnectingToSignalR = false;
    bool Disposed = false;
    bool ChangingAssignment = false;

    /// <summary>
    /// Builds a hub connection for the current ticket, subscribes to its message and assignment
    /// events, starts it and requests messages. It retries by calling itself: every 500 ms while
    /// TheItem is null, one second after a failed start, and whenever the connection closes. Each
    /// call first checks Disposed and the active tab, which is what ends these loops once the
    /// component is gone or the user has left the chat.
    /// </summary>
    async Task ConnectSignalR()
    {
        if (Disposed || ActiveTabIndex != chatTabIndex)
            return;

        if (TheItem is null)
        {
            await Task.Delay(500);
            await ConnectSignalR();
            return;
        }

        // A previous connection is disposed before it is replaced, so two connections never feed
        // the same list.
        if (hubConnection != null)
            await hubConnection.DisposeAsync();

        ConnectingToSignalR = true;
        StateHasChanged();

        //https://learn.microsoft.com/en-us/aspnet/core/blazor/tutorials/signalr-blazor?view=aspnetcore-8.0
        var token = await IdentityStore.GetTokenAsync();
        // The identity token is read once per attempt and sent as a Bearer Authorization header to
        // the hub under the API path.
        hubConnection = new HubConnectionBuilder()
            .WithUrl(Settings.Configuration.ApiPath.AddUrlPath("ServiceReminder/conversation-signalr-hub"), options =>
            {
                options.Headers.Add("Authorization", $"Bearer {token.Token}");
            })
            .Build();

        // Keep-alive pings go out every 2 s. If nothing arrives from the server for 10 s (five
        // intervals), the connection is dropped and Closed fires, which starts a fresh
        // ConnectSignalR.
        hubConnection.KeepAliveInterval=TimeSpan.FromSeconds(2);
        hubConnection.ServerTimeout=TimeSpan.FromSeconds(10);

        hubConnection.Reconnecting += async exception =>
        {
            StateHasChanged();
        };

        // Closed reconnects by building a new connection. The guard at the top of ConnectSignalR
        // turns this into a no-op after disposal or after a tab change.
        hubConnection.Closed += async exception =>
        {
            StateHasChanged();
            await ConnectSignalR();
        };

        hubConnection.Reconnected += async connectionId =>
        {
            StateHasChanged();
        };

        // The event name joins ticket ID and type name; for example, ID abc with type Sales
        // listens on "abc-Sales". The payload must be a JSON array. Each item is upserted by id,
        // so an incoming message with the same Guid as an existing entry, including a local
        // placeholder, replaces it instead of being duplicated.
        hubConnection.On<System.Text.Json.JsonElement>($"{TheItem.ID}-{TicketTypeName}", (receivedMessages) =>
        {
            foreach (var theMessage in JArray.Parse(receivedMessages.ToString()))
            {
                var messageId = theMessage["id"].ToObject<Guid>();
                // This is a linear search per incoming message, and every stored message needs an
                // id that converts to a Guid.
                var currentIndex = messages.FindIndex(x => x["id"].ToObject<Guid>() == messageId);

                if (currentIndex != -1)
                {
                    messages[currentIndex] = theMessage;
                }
                else
                {
                    messages.Add(theMessage);
                }
            }

            StateHasChanged();
        });

        // Confirms a reassignment: it copies the new AssignedToAgent onto TheItem and clears
        // ChangingAssignment, which re-enables the switch and updates the input's enabled state.
        hubConnection.On<TicketDTOBase>($"{TheItem.ID}-{TicketTypeName}-AssignedToAgentChanged", (dto) => 
        {
            TheItem.AssignedToAgent = dto.AssignedToAgent;
            ChangingAssignment= false;
            StateHasChanged();
        });

        try
        {
            await hubConnection.StartAsync();

            // Uses the date of the last message in the list, or DateTime.MinValue when the list is
            // empty, and sends it with the phone, ticket ID and type name in the GetMessages
            // request.
            DateTime? lastDate = messages.LastOrDefault()?["messageDate"]?.ToObject<DateTime?>() ?? DateTime.MinValue;
            await hubConnection.SendAsync("GetMessages", TheItem.Phone, TheItem.ID, lastDate, TicketTypeName);
        }
        catch (Exception ex)
        {
            // Any failure while starting or requesting waits a second and starts over through the
            // guarded recursion.
            await Task.Delay(1000);
            await ConnectSignalR();
            return;
        }
        StateHasChanged();
        // After a one-second pause, the Connecting flag is cleared only if the connection is still
        // up; otherwise it stays set and the chip keeps showing Connecting.
        await Task.Delay(1000);

        if (hubConnection.State == HubConnectionState.Connected)
        {
            ConnectingToSignalR = false;
            StateHasChanged();
        }
    }

    [Inject]
    IConfiguration Configuration { get; set; }

    [Inject]
    MessageService Message { get; set; } = default!;

    [Inject]
    HttpClient Http { get; set; } = default!;

    [Inject]
    SettingManager Settings { get; set; } = default!;

    [Inject]
    IConfiguration configuration { get; set; } = default!;

    [Inject]
    IIdentityStore IdentityStore { get; set; } = default!;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    [Inject]
    ODataQuery ODataQuery { get; set; } = default!;

    /// <summary>
    /// Chat comes after Ticket and, when EventEntitySet is set, after Events. For example, with an
    /// entity set the tabs are 0 Ticket, 1 Events, 2 Chat; without one they are 0 Ticket, 1 Chat.
    /// </summary>
    int chatTabIndex => EventEntitySet != null ? 2 : 1;
    /// <summary>
    /// The last index reported by MudTabs; it starts at 0, the Ticket tab.
    /// </summary>
    int ActiveTabIndex;

    /// <summary>
    /// While the chat tab is open with a connection, every render calls the scrollToBottom JS
    /// function so the newest messages stay in view.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if(hubConnection is not null && ActiveTabIndex == chatTabIndex)
            await JS.InvokeVoidAsync("scrollToBottom");

    }

    /// <summary>
    /// Setting Disposed first stops pending ConnectSignalR retries, including any that the Closed
    /// handler might start while the connection shuts down.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Disposed = true;

        if (hubConnection != null)
        {
            await hubConnection.DisposeAsync();
        }
    }

    /// <summary>
    /// Runs when the switch is toggled; isAssignedToBot is the value the switch asks for. A message
    /// box confirms either direction, and ShowMessageBox gives null on Cancel, so only a
    /// confirmation continues. On confirmation, the request goes over the hub with the acting
    /// user's ID, and ChangingAssignment stays true until the AssignedToAgentChanged event clears
    /// it. A send failure clears the flag at once and shows the error.
    /// </summary>
    async Task AssignedToBotCheckChanged(bool isAssignedToBot)
    {
        bool? result = false;

        if (isAssignedToBot)
        {
            result = await DialogService.ShowMessageBox(
                            "Warning",
                            "The bot will take over the conversation and you wont be able to send messages",
                            yesText: "Activate Bot!", cancelText: "Cancel", options: new DialogOptions { MaxWidth = MaxWidth.Small });
        }
        else
        {
            result = await DialogService.ShowMessageBox(
                            "Warning",
                            "The ChatBot is currently asnwering the customer. If you disable this the customer will not receive any answers unless an agents answers here!",
                            yesText: "Assign to Agent!", cancelText: "Cancel", options: new DialogOptions { MaxWidth = MaxWidth.Small });
        }

        if (result != null)
        {
            ChangingAssignment = true;
            // Any draft in the input is discarded on either change of assignment.
            ChatMessageInput = "";

            var token = await IdentityStore.GetTokenAsync();
            try
            {
                await hubConnection!.SendAsync("ToggleAssignedToAgent", TheItem!.Phone, TheItem.ID, TicketTypeName, token.UserData!.ID);
            }
            catch (Exception ex)
            {
                ChangingAssignment = false;
                Message.Error($"The assignment was not changed: {ex.Message}");
            }
            StateHasChanged();
        }
    }

    /// <summary>
    /// Sends optimistically: a placeholder in the outbound shape, with a fresh Guid, isLocalMessage
    /// set and no _ts, appears at once with a clock icon. The same Guid goes to SendTextMessage
    /// together with phone, ticket ID, type name, brand value and text, so a server message
    /// carrying it replaces the placeholder. On failure the placeholder is removed and the text is
    /// kept for another try; on success the input is cleared.
    /// </summary>
    async Task SendMessage()
    {
        var tempId = Guid.NewGuid();

        messages.Add(JToken.FromObject(new { 
            api = "infobip-omni-failover",
            whatsApp = new
            {
                text = ChatMessageInput
            },
            messageDate = DateTime.UtcNow,
            id = tempId,
            isLocalMessage = true
        }));

        try
        {
            await hubConnection!.SendAsync("SendTextMessage",  TheItem!.Phone, TheItem.ID, tempId, TicketTypeName,TheItem.Brand?.Value, ChatMessageInput);
        }
        catch (Exception ex)
        {
            messages.RemoveAll(x => x["id"].ToObject<Guid>() == tempId);
            Message.Error($"The message was not sent: {ex.Message}");
            return;
        }

        ChatMessageInput = "";
    }

    /// <summary>
    /// On hit enter key send the message
    /// </summary>
    /// <param name="e"></param>
    private async Task MessageInputKeyDown(KeyboardEventArgs e)
    {
        // Blank or whitespace-only input is ignored here, since SendMessage itself does not check
        // it.
        if (e.Key == "Enter" && !string.IsNullOrWhiteSpace(ChatMessageInput))
        {
            await SendMessage();
        }
    }
}
