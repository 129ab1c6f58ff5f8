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
        } else if (document.getElementById("reply-box-template") && !e.detail.message.responseToId) {
            // A live private question gets the controls, thread and reply box Moderator.cshtml renders.
            var m = e.detail.message, questions = el.parentNode;
            var thread = questions.querySelector('.user-thread[data-user-key="' + m.userKey + '"]');
            if (!thread) {
                questions.insertAdjacentHTML("afterbegin", '<div class="user-thread hide-questions"><div class="user-thread-title"><span></span><i class="fas fa-caret-square-up fa-rotate-180 user-thread-collapse float-right"></i></div>'
                    + '<div class="user-thread-counts"><span class="question-count">0</span> <i class="far fa-comment-dots"></i> <span class="reply-count">0</span> <i class="fas fa-comment-dots"></i></div></div>');
                thread = questions.firstElementChild;
                thread.dataset.userKey = m.userKey;
                thread.querySelector("span").textContent = m.fullName;
            }
            var count = thread.querySelector(".question-count");
            count.textContent = parseInt(count.textContent, 10) + 1;
            el.className = "message question";
            el.querySelector(".replier").remove();
            el.insertAdjacentHTML("afterbegin", '<span class="controls"><i class="fas fa-reply js-reply-click"></i> <i class="fas fa-times js-remove-question"></i></span>');
            thread.querySelector(".user-thread-counts").after(el);
            var box = document.getElementById("reply-box-template").content.firstElementChild.cloneNode(true);
            box.dataset.questionId = m.questionId;
            el.after(box);
            questions.prepend(thread);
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
