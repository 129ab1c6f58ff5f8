// Moderator controls on top of chat.js: reply, remove, mute, unmute, and mute and erase.
(function () {
    var chat = window.fenveChat;
    if (!chat) return;

    function answer(result) { if (result && result.error) chat.showError(result.error); }

    function addEraseControl(muteIcon) {
        if (muteIcon.parentNode.querySelector(".js-mute-erase-user")) return;
        var erase = document.createElement("i");
        erase.className = "fas fa-user-slash js-mute-erase-user";
        erase.title = "Mute and erase messages";
        muteIcon.parentNode.insertBefore(erase, muteIcon.nextSibling);
    }
    document.querySelectorAll(".js-toggle-mute-user").forEach(addEraseControl);
    document.addEventListener("chat:message", function (e) {
        var el = e.detail.element;
        if (document.querySelector(".group-chat") && !el.querySelector(".controls")) {
            el.insertAdjacentHTML("afterbegin", '<span class="controls"><i class="fas fa-volume-mute js-toggle-mute-user"></i> <span class="fas fa-times js-remove-question"></span></span>');
            addEraseControl(el.querySelector(".js-toggle-mute-user"));
        }
    });

    document.addEventListener("click", async function (e) {
        var t = e.target;
        var message = t.closest(".message");
        if (t.classList.contains("js-reply-click")) {
            var box = document.querySelector('.reply-box[data-question-id="' + message.dataset.id + '"]');
            if (box) box.classList.toggle("hide");
        } else if (t.classList.contains("js-reply-submit-click")) {
            e.preventDefault();
            var replyBox = t.closest(".reply-box");
            var text = replyBox.querySelector(".js-reply-text");
            if (text.value.trim()) { await chat.send(text.value, parseInt(replyBox.dataset.questionId, 10)); text.value = ""; }
        } else if (t.classList.contains("js-remove-question")) {
            answer(await chat.connection.invoke("SendRemoveMessage", chat.projectKey, chat.state.chatKey, parseInt(message.dataset.id, 10)));
        } else if (t.classList.contains("js-toggle-mute-user")) {
            var method = message.classList.contains("is-muted") ? "UnMuteUser" : "MuteUser";
            answer(await chat.connection.invoke(method, chat.projectKey, message.dataset.userKey));
        } else if (t.classList.contains("js-mute-erase-user")) {
            answer(await chat.connection.invoke("MuteAndEraseMessages", chat.projectKey, message.dataset.userKey));
        } else if (t.classList.contains("user-thread-collapse")) {
            t.closest(".user-thread").classList.toggle("hide-questions");
        }
    });
})();
