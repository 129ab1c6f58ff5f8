// Creates a Bitmovin player on the page's container from the hidden inputs.
(function () {
    function val(id) { var e = document.getElementById(id); return e ? e.value : ""; }
    var container = document.querySelector(".theoplayer-container");
    if (!container || val("clientHosted") === "true" || typeof bitmovin === "undefined") return;
    var player = new bitmovin.player.Player(container, { key: val("PlayerKey"), playback: { autoplay: false } });
    var source = { title: val("projectTitle"), hls: val("watchUrl"), poster: val("backgroundPoster") || undefined };
    if (val("DRMEnabled") === "true") {
        source.dash = val("DASHStreamUrl");
        source.drm = {
            widevine: { LA_URL: val("DASHWidevineLicenseAcquisitionURL") },
            playready: { LA_URL: val("DASHPlayreadyLicenseAcquisitionURL") },
            fairplay: { LA_URL: val("HLSLicenseAcquisitionURL"), certificateURL: val("HLSCertificateURL") }
        };
    }
    player.load(source);
    window.fenvePlayer = player;
})();
