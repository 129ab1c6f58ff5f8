// The admin pages' AJAX calls: custom strings, content removal, languages, uploads, attendees and metrics.
(function () {
    var projectIdInput = document.getElementById("projectId");
    var projectId = projectIdInput ? projectIdInput.value : "";

    function message(text) { document.querySelectorAll(".upload-message").forEach(function (m) { m.textContent = text; }); }

    async function saveContent(button) {
        var input = button.closest(".js-content").querySelector("input");
        var response = await fetch("/project/" + projectId + "/contents/add", {
            method: "POST", headers: { "Content-Type": "application/json" },
            body: JSON.stringify({ name: button.getAttribute("content-name"), language: button.getAttribute("language"), content: input.value })
        });
        var result = await response.json();
        button.style.display = "none";
        return result;
    }

    document.addEventListener("input", function (e) {
        var cell = e.target.closest(".js-content");
        if (cell) cell.querySelector(".js-content-submit").style.display = "";
    });

    document.addEventListener("click", async function (e) {
        var t = e.target;
        if (t.classList.contains("js-content-submit")) {
            e.preventDefault();
            message((await saveContent(t)).message);
        } else if (t.classList.contains("js-content-save-all")) {
            e.preventDefault();
            var buttons = Array.from(document.querySelectorAll(".js-content-submit")).filter(function (b) { return b.style.display !== "none"; });
            for (var i = 0; i < buttons.length; i++) await saveContent(buttons[i]);
            alert(buttons.length + " strings saved");
        } else if (t.classList.contains("js-content-remove")) {
            e.preventDefault();
            var response = await fetch(t.dataset.remove, { method: "POST" });
            document.getElementById("project-contents").innerHTML = await response.text();
        } else if (t.classList.contains("js-add-language")) {
            e.preventDefault();
            var form = new FormData();
            form.append("addedLanguages", document.getElementById("language-to-add").value);
            await fetch("/admin/project/" + projectId + "/languages/add", { method: "POST", body: form });
            location.hash = "languages-tab";
            location.reload();
        } else if (t.classList.contains("js-update-attendees")) {
            e.preventDefault();
            var attendees = await fetch("/admin/project/" + projectId + "/update-attendees");
            document.getElementById("project-attendees").innerHTML = await attendees.text();
        }
    });

    document.querySelectorAll("input[data-upload]").forEach(function (input) {
        input.addEventListener("change", async function () {
            var form = new FormData();
            form.append("file", input.files[0]);
            form.append("projectId", projectId);
            var result = await (await fetch(input.dataset.upload, { method: "POST", body: form })).json();
            var url = result.url || (result.success ? result.message : "");
            message(result.success ? url : result.message);
            if (result.success && input.dataset.urlField) document.getElementById(input.dataset.urlField).value = url;
            if (result.success && input.dataset.sizeField && result.size) document.getElementById(input.dataset.sizeField).value = result.size;
        });
    });

    var metrics = document.getElementById("metrics");
    if (metrics && projectId) {
        fetch("/admin/project/" + projectId + "/metrics").then(function (r) { return r.json(); }).then(function (m) {
            var rows = [["Views", m.views], ["Unique views", m.uniqueViews], ["Nickname registrations", m.nicknameRegistrations + " (" + m.nicknameRegistrationsPercentage + "%)"],
                ["Asked a question", m.askedAQuestion + " (" + m.askedAQuestionPercentage + "%)"], ["Total questions", m.totalQuestions + " (" + m.totalQuestionsPercentage + "%)"]];
            var html = "<table>" + rows.map(function (r) { return "<tr><td>" + r[0] + "</td><td>" + r[1] + "</td></tr>"; }).join("") + "</table>";
            var max = Math.max.apply(null, m.questionTimeLines.map(function (q) { return q.value; }).concat([1]));
            html += '<svg viewBox="0 0 ' + Math.max(m.questionTimeLines.length * 12, 12) + ' 100" preserveAspectRatio="none" style="height:120px">' +
                m.questionTimeLines.map(function (q, i) {
                    var h = q.value * 100 / max;
                    return '<rect x="' + (i * 12) + '" y="' + (100 - h) + '" width="10" height="' + h + '"><title>' + q.key + ": " + q.value + "</title></rect>";
                }).join("") + "</svg>";
            metrics.innerHTML = html;
        });
    }
})();
