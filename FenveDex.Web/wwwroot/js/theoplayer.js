// Creates a THEOplayer on the page's container from the hidden inputs.
(function () {
    function val(id) { var e = document.getElementById(id); return e ? e.value : ""; }
    var container = document.querySelector(".theoplayer-container");
    if (!container || val("clientHosted") === "true" || typeof THEOplayer === "undefined") return;
    var player = new THEOplayer.Player(container, {
        libraryLocation: "https://cdn.myth.theoplayer.com/" + val("PlayerKey") + "/",
        license: val("PlayerKey")
    });
    var sources = [{ src: val("watchUrl"), type: "application/x-mpegurl", crossOrigin: val("crossOriginSetting") || undefined }];
    if (val("DRMEnabled") === "true") {
        sources[0].contentProtection = { fairplay: { certificateURL: val("HLSCertificateURL"), licenseAcquisitionURL: val("HLSLicenseAcquisitionURL") } };
        sources.push({
            src: val("DASHStreamUrl"), type: "application/dash+xml",
            contentProtection: {
                widevine: { licenseAcquisitionURL: val("DASHWidevineLicenseAcquisitionURL") },
                playready: { licenseAcquisitionURL: val("DASHPlayreadyLicenseAcquisitionURL") }
            }
        });
    }
    player.source = { sources: sources, poster: val("backgroundPoster") || undefined };
    window.fenvePlayer = player;
})();
