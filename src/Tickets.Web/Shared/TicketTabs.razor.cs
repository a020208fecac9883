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
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.TypeAuth.Core.Actions;
using System.Linq.Expressions;
using System.Net;
using Tickets.Shared.ConstantsAndLookups;
using Tickets.Shared.DTOs;
using Tickets.Shared.Enums;
using Action = ShiftSoftware.TypeAuth.Core.Actions.Action;

namespace Tickets.Web.Shared;

public class TicketTabs<TEventListDTO> : ComponentBase, IAsyncDisposable
    where TEventListDTO : TicketEventListDTOBase, ITicketEventListDTO, new()
{
    const string SpinIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"m19 8-4 4h3c0 3.31-2.69 6-6 6-1.01 0-1.97-.25-2.8-.7l-1.46 1.46C8.97 19.54 10.43 20 12 20c4.42 0 8-3.58 8-8h3l-4-4zM6 12c0-3.31 2.69-6 6-6 1.01 0 1.97.25 2.8.7l1.46-1.46C15.03 4.46 13.57 4 12 4c-4.42 0-8 3.58-8 8H1l4 4 4-4H6z\"/>";
    const string BotIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M17.6,9.48l1.84-3.18c0.16-0.31,0.04-0.69-0.26-0.85c-0.29-0.15-0.65-0.06-0.83,0.22l-1.88,3.24 c-2.86-1.21-6.08-1.21-8.94,0L5.65,5.67c-0.19-0.29-0.58-0.38-0.87-0.2C4.5,5.65,4.41,6.01,4.56,6.3L6.4,9.48 C3.3,11.25,1.28,14.44,1,18h22C22.72,14.44,20.7,11.25,17.6,9.48z M7,15.25c-0.69,0-1.25-0.56-1.25-1.25 c0-0.69,0.56-1.25,1.25-1.25S8.25,13.31,8.25,14C8.25,14.69,7.69,15.25,7,15.25z M17,15.25c-0.69,0-1.25-0.56-1.25-1.25 c0-0.69,0.56-1.25,1.25-1.25s1.25,0.56,1.25,1.25C18.25,14.69,17.69,15.25,17,15.25z\"/></g></g>";

    [Parameter]
    public RenderFragment? TicketInfo { get; set; }

    [Parameter]
    public RenderFragment? AdditionalTabs { get; set; }

    [Parameter]
    public TicketDTOBase? TheItem { get; set; }

    [Parameter]
    public Action? Action { get; set; }

    [Parameter]
    public string? EventEntitySet { get; set; }

    [Inject]
    IDialogService DialogService { get; set; } = default!;

    [Parameter]
    public string? TicketTypeName { get; set; }

    List<JToken> messages = new List<JToken>();
    string ChatMessageInput = "";

    private HubConnection? hubConnection;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabs>(0);
        builder.AddComponentParameter(1, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, ActivePanelIndexChanged));
        builder.AddComponentParameter(2, "TabHeaderClass", string.IsNullOrWhiteSpace(TheItem?.ID) ? "hidden" : "");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    void BuildTabPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabPanel>(4);
        builder.AddComponentParameter(5, "Text", "Ticket");
        builder.AddComponentParameter(6, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(tabBuilder => tabBuilder.AddContent(8, TicketInfo)));
        builder.CloseComponent();

        if (EventEntitySet != null && !string.IsNullOrWhiteSpace(TheItem?.ID))
        {
            builder.OpenComponent<MudTabPanel>(9);
            builder.AddComponentParameter(10, "Text", "Events");
            builder.AddComponentParameter(11, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,4h-1V2h-2v2H8V2H6v2H5C3.89,4,3.01,4.9,3.01,6L3,20c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V6C21,4.9,20.1,4,19,4z M19,20 H5V10h14V20z M19,8H5V6h14V8z M9,14H7v-2h2V14z M13,14h-2v-2h2V14z M17,14h-2v-2h2V14z M9,18H7v-2h2V18z M13,18h-2v-2h2V18z M17,18 h-2v-2h2V18z\"/></g>");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildEventsTab);
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(TheItem?.ID))
        {
            builder.OpenComponent<MudTabPanel>(97);
            builder.AddComponentParameter(98, "Text", "Chat");
            builder.AddComponentParameter(99, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 4h16v12H5.17L4 17.17V4m0-2c-1.1 0-1.99.9-1.99 2L2 22l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2H4zm2 10h8v2H6v-2zm0-3h12v2H6V9zm0-3h12v2H6V6z\"/>");
            builder.AddAttribute(100, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<MudPaper>(101);
                tabBuilder.AddComponentParameter(102, "class", "chat");
                tabBuilder.AddAttribute(103, "ChildContent", (RenderFragment)BuildChat);
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        if (AdditionalTabs != null)
            builder.AddContent(239, AdditionalTabs);
    }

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

        builder.OpenComponent<ForeignColumn<TEventListDTO, string, CompanyListDTO>>(73);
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
                    tooltipBuilder.AddComponentParameter(90, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H4c-1.1 0-1.99.9-1.99 2L2 22l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-2 12H6v-2h12v2zm0-3H6V9h12v2zm0-3H6V6h12v2z\"/>");
                    tooltipBuilder.AddComponentParameter(91, "Color", Color.Info);
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.AddAttribute(92, "TooltipContent", (RenderFragment)(tooltipBuilder =>
                {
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

    void BuildChat(RenderTreeBuilder builder)
    {
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "chat-header");

        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "customer-info");
        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "avatar");
        builder.OpenElement(110, "span");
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
        if (ChangingAssignment)
        {
            builder.OpenComponent<MudIcon>(125);
            builder.AddComponentParameter(126, "Color", Color.Info);
            builder.AddComponentParameter(127, "Class", "spin-icon");
            builder.AddComponentParameter(128, "Size", Size.Small);
            builder.AddComponentParameter(129, "Icon", SpinIcon);
            builder.CloseComponent();
        }
        builder.OpenComponent<CascadingValue<bool>>(130);
        builder.AddComponentParameter(131, "Value", false);
        builder.AddComponentParameter(132, "Name", "ParentReadOnly");
        builder.AddAttribute(133, "ChildContent", (RenderFragment)(switchBuilder =>
        {
            switchBuilder.OpenComponent<MudSwitch<bool>>(134);
            switchBuilder.AddComponentParameter(135, "Disabled", ChangingAssignment);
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
            builder.AddComponentParameter(153, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17 7h-4v1.9h4c1.71 0 3.1 1.39 3.1 3.1 0 1.43-.98 2.63-2.31 2.98l1.46 1.46C20.88 15.61 22 13.95 22 12c0-2.76-2.24-5-5-5zm-1 4h-2.19l2 2H16zM2 4.27l3.11 3.11C3.29 8.12 2 9.91 2 12c0 2.76 2.24 5 5 5h4v-1.9H7c-1.71 0-3.1-1.39-3.1-3.1 0-1.59 1.21-2.9 2.76-3.07L8.73 11H8v2h2.73L13 15.27V17h1.73l4.01 4L20 19.74 3.27 3 2 4.27z\"/><path d=\"M0 24V0\" fill=\"none\"/>");
            builder.AddComponentParameter(154, "Color", Color.Error);
            builder.AddAttribute(155, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(156, "Disconnected")));
            builder.CloseComponent();
        }
        else if (hubConnection?.State == HubConnectionState.Connected)
        {
            builder.OpenComponent<MudChip<string>>(157);
            builder.AddComponentParameter(158, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 4h3v16h-3zM5 14h3v6H5zm6-5h3v11h-3z\"/>");
            builder.AddComponentParameter(159, "Color", Color.Success);
            builder.AddAttribute(160, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(161, "Connected")));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(163, "div");
        builder.AddAttribute(164, "class", "chat-body");
        foreach (var message in messages)
        {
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
                    placeholders.Insert(0, "");
                    text = string.Format("{0}" + ServiceReminders.InfobipWhatsAppTemplateContent[templateName], placeholders.ToArray());
                    isRtl = ServiceReminders.RtlInfobipWhatsAppTemplates[templateName];
                }

                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "message-bubble-wrapper outbound selrozo");
                builder.AddMarkupContent(167, "<div class=\"message-avatar\"><img src=\"imgs/selrozo-logo.svg\" style=\"max-width:70%;\"></div>");

                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "message-bubble " + (message["isLocalMessage"] != null ? "local-message" : ""));
                if (text != null)
                {
                    builder.OpenElement(170, "span");
                    builder.AddAttribute(171, "class", "message-text " + (isRtl ? "rtl" : ""));
                    builder.AddContent(172, new MarkupString(WebUtility.HtmlEncode(text).Replace("\n", "<br/>")));
                    builder.CloseElement();
                }

                builder.OpenElement(173, "span");
                builder.AddAttribute(174, "class", "message-date");
                builder.AddContent(175, message["messageDate"].ToObject<DateTimeOffset>().ToLocalTime().ToString("yyyy-MM-dd hh:mm:ss tt"));
                builder.CloseElement();

                builder.OpenElement(177, "span");
                builder.AddAttribute(178, "class", "message-status");
                if (message["_ts"] == null)
                {
                    if (message["isLocalMessage"] != null)
                    {
                        builder.OpenComponent<MudIcon>(179);
                        builder.AddComponentParameter(180, "Size", Size.Small);
                        builder.AddComponentParameter(181, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zM12 20c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8zm.5-13H11v6l5.25 3.15.75-1.23-4.5-2.67z\"/>");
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
                    builder.AddComponentParameter(188, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-7.53 12L9 10.5l1.4-1.41 2.07 2.08L17.6 6 19 7.41 12.47 14zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6z\"/>");
                    builder.CloseComponent();
                }
                else if (message["rejected"] != null && message["rejected"].ToObject<bool>())
                {
                    builder.OpenComponent<MudIcon>(189);
                    builder.AddComponentParameter(190, "Size", Size.Small);
                    builder.AddComponentParameter(191, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H4c-1.1 0-1.99.9-1.99 2L2 22l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-7 12h-2v-2h2v2zm0-4h-2V6h2v4z\"/>");
                    builder.AddComponentParameter(192, "Color", Color.Error);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudIcon>(193);
                    builder.AddComponentParameter(194, "Size", Size.Small);
                    builder.AddComponentParameter(195, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41L9 16.17z\"/>");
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

                if (contentType == "INTERACTIVE" && message["content"]["interactive"]["action"] != null)
                {
                    var interactiveAction = message["content"]["interactive"]["action"];
                    JToken[]? actionItems = null;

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
        builder.AddAttribute(223, "disabled", hubConnection?.State != HubConnectionState.Connected || !TheItem!.AssignedToAgent);
        builder.AddAttribute(224, "readonly", hubConnection?.State != HubConnectionState.Connected || !TheItem!.AssignedToAgent);
        builder.AddAttribute(225, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, MessageInputKeyDown));
        builder.AddAttribute(226, "class", "chat-input");
        builder.AddAttribute(227, "placeholder", !TheItem!.AssignedToAgent ? "Conversations are assigned to ChatBot. Toggle to be able to send messages." : "Type a message here");
        builder.AddAttribute(228, "value", BindConverter.FormatValue(ChatMessageInput));
        builder.AddAttribute(229, "oninput", EventCallback.Factory.CreateBinder(this, value => ChatMessageInput = value, ChatMessageInput));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenComponent<MudButton>(231);
        builder.AddComponentParameter(232, "Disabled", ChatMessageInput.Trim().Length == 0 || hubConnection?.State != HubConnectionState.Connected);
        builder.AddComponentParameter(233, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4.01 6.03l7.51 3.22-7.52-1 .01-2.22m7.5 8.72L4 17.97v-2.22l7.51-1M2.01 3L2 10l15 2-15 2 .01 7L23 12 2.01 3z\"/>");
        builder.AddComponentParameter(234, "Color", Color.Error);
        builder.AddComponentParameter(235, "Style", "padding: 10px 15px;");
        builder.AddComponentParameter(236, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SendMessage));
        builder.AddAttribute(237, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(238, "Send")));
        builder.CloseComponent();
        builder.CloseElement();
    }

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

    bool ConnectingToSignalR = false;
    bool Disposed = false;
    bool ChangingAssignment = false;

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

        if (hubConnection != null)
            await hubConnection.DisposeAsync();

        ConnectingToSignalR = true;
        StateHasChanged();

        //https://learn.microsoft.com/en-us/aspnet/core/blazor/tutorials/signalr-blazor?view=aspnetcore-8.0
        var token = await IdentityStore.GetTokenAsync();
        hubConnection = new HubConnectionBuilder()
            .WithUrl(Settings.Configuration.ApiPath.AddUrlPath("ServiceReminder/conversation-signalr-hub"), options =>
            {
                options.Headers.Add("Authorization", $"Bearer {token.Token}");
            })
            .Build();

        hubConnection.KeepAliveInterval=TimeSpan.FromSeconds(2);
        hubConnection.ServerTimeout=TimeSpan.FromSeconds(10);

        hubConnection.Reconnecting += async exception =>
        {
            StateHasChanged();
        };

        hubConnection.Closed += async exception =>
        {
            StateHasChanged();
            await ConnectSignalR();
        };

        hubConnection.Reconnected += async exception =>
        {
            StateHasChanged();
        };

        hubConnection.On<System.Text.Json.JsonElement>($"{TheItem.ID}-{TicketTypeName}", (receivedMessages) =>
        {
            foreach (var theMessage in JArray.Parse(receivedMessages.ToString()))
            {
                var messageId = theMessage["id"].ToObject<Guid>();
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

        hubConnection.On<TicketDTOBase>($"{TheItem.ID}-{TicketTypeName}-AssignedToAgentChanged", (dto) => 
        {
            TheItem.AssignedToAgent = dto.AssignedToAgent;
            ChangingAssignment= false;
            StateHasChanged();
        });

        try
        {
            await hubConnection.StartAsync();

            DateTime? lastDate = messages.LastOrDefault()?["messageDate"]?.ToObject<DateTime?>() ?? DateTime.MinValue;
            await hubConnection.SendAsync("GetMessages", TheItem.Phone, TheItem.ID, lastDate, TicketTypeName);
        }
        catch (Exception ex)
        {
            await Task.Delay(1000);
            await ConnectSignalR();
            return;
        }
        StateHasChanged();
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

    int chatTabIndex => EventEntitySet != null ? 2 : 1;
    int ActiveTabIndex;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if(hubConnection is not null && ActiveTabIndex == chatTabIndex)
            await JS.InvokeVoidAsync("scrollToBottom");

    }

    public async ValueTask DisposeAsync()
    {
        Disposed = true;

        if (hubConnection != null)
        {
            await hubConnection.DisposeAsync();
        }
    }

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
        if (e.Key == "Enter" && !string.IsNullOrWhiteSpace(ChatMessageInput))
        {
            await SendMessage();
        }
    }
}
