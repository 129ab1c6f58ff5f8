// Chat through QuestionHub: joins the room with the project key and the viewer's chat key, sends,
// shows received messages and removals, and picks a nickname when the page has none yet.
(function () {
    function val(id) { var e = document.getElementById(id); return e ? e.value : ""; }
    var projectKey = val("projectKey");
    var state = { chatKey: val("userChatKey"), userKey: val("userKey") };
    var connection = new signalR.HubConnectionBuilder().withUrl("/hubs/question").withAutomaticReconnect().build();

    function showError(message) {
        var box = document.getElementById("chat-error");
        if (!box || !message) return;
        document.getElementById("chat-error-message").textContent = message;
        box.classList.remove("d-none");
        setTimeout(function () { box.classList.add("d-none"); }, 5000);
    }

    function escapeText(text) { var d = document.createElement("div"); d.textContent = text || ""; return d.innerHTML; }

    function render(m) {
        if (document.querySelector('.message[data-id="' + m.questionId + '"]')) return;
        var div = document.createElement("div");
        div.className = "message " + (!m.responseToId && m.userKey === state.userKey ? "question" : "reply");
        div.dataset.id = m.questionId;
        div.dataset.userKey = m.userKey;
        if (m.responseToId) div.dataset.responseToId = m.responseToId;
        // The hub has already HTML-encoded the content.
        div.innerHTML = m.content + '<span class="replier">' + escapeText(m.fullName) + "</span>";
        var parent = m.responseToId && document.querySelector('.message[data-id="' + m.responseToId + '"]');
        var list = document.querySelector(".questions");
        if (parent) parent.parentNode.insertBefore(div, parent.nextSibling);
        else if (list) list.appendChild(div);
        document.dispatchEvent(new CustomEvent("chat:message", { detail: { message: m, element: div } }));
    }

    connection.on("MessageReceived", render);
    connection.on("RemoveMessages", function (ids) {
        ids.forEach(function (id) { var e = document.querySelector('.message[data-id="' + id + '"]'); if (e) e.remove(); });
    });
    connection.on("UserMuted", function (key) {
        document.querySelectorAll('[data-user-key="' + key + '"]').forEach(function (e) { e.classList.add("is-muted"); });
    });
    connection.on("UserUnMuted", function (key) {
        document.querySelectorAll('[data-user-key="' + key + '"]').forEach(function (e) { e.classList.remove("is-muted"); });
    });
    connection.on("UserJoined", function () { });

    async function join() {
        if (!state.chatKey) return;
        var result = await connection.invoke("JoinRoom", projectKey, state.chatKey);
        if (result && result.error) showError(result.error);
    }

    async function pickNickname(name) {
        var response = await fetch("/pick-nickname/" + projectKey, {
            method: "POST", headers: { "Content-Type": "application/json" }, body: JSON.stringify({ name: name })
        });
        var data = await response.json();
        if (!response.ok) { showError(data.error); return false; }
        state.chatKey = data.chatKey;
        state.userKey = data.key;
        (data.chat || []).forEach(function (c) {
            render({ questionId: c.key, fullName: c.name, content: c.text, responseToId: c.responseToId, userKey: c.userId, added: c.date });
        });
        await join();
        return true;
    }

    async function send(text, responseToId) {
        if (!state.chatKey) {
            var nickname = document.querySelector(".js-nickname");
            if (!await pickNickname(nickname ? nickname.value : "")) return;
            if (nickname) nickname.closest("label").remove();
        }
        var result = await connection.invoke("SendMessage", projectKey, state.chatKey, responseToId || null, text);
        if (result && result.error) showError(result.error);
        // A private question goes to the moderators only, so the asker's page shows it itself.
        else if (result && result.questionId && !responseToId) render({ questionId: result.questionId, content: escapeText(text), fullName: "", userKey: state.userKey });
    }

    document.addEventListener("submit", function (e) {
        if (!e.target.classList.contains("ask-question-form")) return;
        e.preventDefault();
        var text = e.target.querySelector(".js-text");
        if (text.value.trim()) { send(text.value); text.value = ""; }
    });

    window.fenveChat = { connection: connection, state: state, projectKey: projectKey, send: send, showError: showError };
    connection.start().then(join);
})();
