// Live updates for dynamic events: switches the page between countdown, live, end of event and
// technical difficulties, and reports watched time when the project logs it.
(function () {
    function val(id) { var e = document.getElementById(id); return e ? e.value : ""; }
    var projectKey = val("projectKey");
    var states = ["has-countdown", "end-of-event", "technical-difficulties"];

    function background(selector, url) {
        var el = document.querySelector(selector);
        if (el) el.setAttribute("style", url ? "background-image:url('" + url + "') !important;background-position: center !important; background-repeat: no-repeat !important; background-size: cover !important;" : "");
    }

    function apply(e) {
        states.forEach(function (s) { document.body.classList.remove(s); });
        var state = e.hasCountdown ? "has-countdown" : e.isEndOfEventEnabled ? "end-of-event" : e.isTechnicalDifficultiesEnabled ? "technical-difficulties" : "";
        if (state) document.body.classList.add(state);
        background(".end-of-event-wrapper svg", e.endOfEventImage);
        background(".technical-difficulties-wrapper svg", e.technicalDifficultiesImage);
        var countDown = document.getElementById("countDown");
        if (countDown) countDown.value = e.openTime;
    }

    function pad(n) { return (n < 10 ? "0" : "") + n; }
    setInterval(function () {
        var open = Date.parse(val("countDown"));
        var shown = document.querySelector(".stream-countdown");
        if (!document.body.classList.contains("has-countdown") || isNaN(open) || !shown) return;
        var left = Math.floor((open - Date.now()) / 1000);
        if (left <= 0) { document.body.classList.remove("has-countdown"); return; }
        shown.textContent = pad(Math.floor(left / 86400)) + ":" + pad(Math.floor(left / 3600) % 24) + ":" + pad(Math.floor(left / 60) % 60) + ":" + pad(left % 60);
    }, 1000);

    var connection = new signalR.HubConnectionBuilder().withUrl("/hubs/dynamic-event").withAutomaticReconnect().build();
    connection.on("EventUpdate", apply);
    connection.start()
        .then(function () { return connection.invoke("JoinEvent", projectKey); })
        .then(function (e) { if (e) apply(e); });

    if (val("logViewTime") === "true") {
        var cookie = (document.cookie.match(new RegExp("(?:^|; )_v-" + projectKey + "=([^;]*)")) || [])[1] || "";
        setInterval(function () {
            connection.invoke("UpdateViewTime", projectKey, val("userKey"), cookie);
        }, (parseInt(val("timeTrackerMinuteInterval"), 10) || 1) * 60000);
    }
})();
