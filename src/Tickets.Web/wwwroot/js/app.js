// Scrolls the open chat to its newest message (TicketTabs calls it after each render of the chat tab).
function scrollToBottom() {
    var body = document.querySelector('.chat-body');
    if (body)
        body.scrollTop = body.scrollHeight;
}
