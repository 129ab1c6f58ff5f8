using Amazon.Auth.AccessControlPolicy.ActionIdentifiers;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlTypes;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Web;
using TimeZoneConverter;

namespace FenveDex.Core
{
    /// <summary>
    /// Persisted event definition, holding stream, player, DRM, branding, schedule and ticketing
    /// settings plus its attendees, users, questions and content.
    /// </summary>
    public class Project
    {
        public int ProjectId { get; set; }

        public int? DomainId { get; set; }

        public StreamType StreamType { get; set; }

        public VideoPlayer VideoPlayer { get; set; }

        [Required]
        public string Name { get; set; }

        public DateTimeOffset Created { get; set; }

        public int RequiredServers { get; set; }


        public int XMLEncodingOpacity { get; set; }

        public int XMLEncodingLocationX { get; set; }

        public int XMLEncodingLocationY { get; set; }

        public string XMLEncodingLocationAlignH { get; set; }

        public string XMLEncodingLocationAlignV { get; set; }

        public int QRPixels480 { get; set; }

        public int QRPixels720 { get; set; }

        public int QRPixels1080 { get; set; }

        public bool Use720AAC { get; set; }

        public bool IsArchived { get; set; }

        public YouboraLoggingType YouboraLoggingType { get; set; }

        /// <summary>
        /// Optional. Project specific player key.
        /// </summary>
        public string CustomPlayerKey { get; set; }

        /// <summary>
        /// Gets the default player key based on the player type.
        /// Uses <see cref="VideoPlayer"/>
        /// </summary>
        public string DefaultPlayerKey
        {
            get
            {
                return VideoPlayer == VideoPlayer.Bitmovin
                    ? Env.Settings.BitmovinPlayerKey
                    : Env.Settings.THEOPlayerKey;
            }
        }

        /// <summary>
        /// Gets the <see cref="CustomPlayerKey"/> if set.
        /// Otherwise calls <see cref="DefaultPlayerKey"/> for the default.
        /// </summary>
        public string PlayerKey
        {
            // Same choice as DefaultPlayerKey. A null, empty or whitespace-only CustomPlayerKey
            // counts as unset and falls back to the environment key.
            get {  if (string.IsNullOrWhiteSpace(CustomPlayerKey))
                    return VideoPlayer == VideoPlayer.Bitmovin
                    ? Env.Settings.BitmovinPlayerKey
                    : Env.Settings.THEOPlayerKey;
                else return CustomPlayerKey;
            }
        }

        public string IFrameCSP { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Project"/> has Wowza Secure Token IP Address Restriction enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool EnableWowzaSecureTokenIPAddressRestriction { get; set; }

        public string WowzaSecureTokenSecret { get; set; }

        public string FastlyStreamId { get; set; }

        public bool IsLoggingDisabled { get; set; }

        public bool IsPeer5Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Project" /> IsDynamicEvent.
        /// true will use Fastly Domains
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDynamicEvent { get; set; }


        public string EndOfEventImage { get; set; }

        public bool IsEndOfEventEnabled { get; set; }


        public string TechnicalDifficultiesImage { get; set; }

        public bool IsTechnicalDifficultiesEnabled { get; set; }

        public bool LogViewTime { get; set; }

        public DRMType DRMType { get; set; }

        public string HLSLicenseAcquisitionURL { get; set; }

        public string HLSCertificateURL { get; set; }

        public string DASHStreamUrl { get; set; }

        public string DASHPlayreadyLicenseAcquisitionURL { get; set; }

        public string DASHWidevineLicenseAcquisitionURL { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Project"/> uses FenveDex 4.0 Style CSS.
        /// </summary>
        /// <value>
        ///   <c>true</c> if Uses Old css; otherwise, <c>false</c>.
        /// </value>
        public bool UseOldCSS { get; set; }

        /// <summary>
        /// Gets or sets the type of the user lock IP address options.
        /// Only used on <see cref="SR4EventType.FenveDex"/> Projects.
        /// </summary>
        public UserLockType UserLockType { get; set; }

        /// <summary>
        /// Gets or sets the IPAddress user lock duration in minutes.
        /// Only used on <see cref="SR4EventType.FenveDex"/> Projects.
        /// </summary>
        public int IPAddressUserLockDurationInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the another device background style.
        /// Only used on <see cref="SR4EventType.FenveDex"/> Projects.
        /// Can be png URL stored or lookup a file name in the publicly hosted s3 cssGroup / class names.
        /// </summary>
        public string AnotherDeviceBackgroundStyle { get; set; }

        /// <summary>
        /// Gets or sets if the <see cref="Project"/> is a TALRERIO Listeners project.
        /// </summary>
        public bool IsTALRERIOProject { get; set; }

        public string TALRERIOSubTitle { get; set; }

        public string TALRERIODescription { get; set; }

        public string TALRERIOBackground { get; set; }

        public string TALRERIOHashTags { get; set; }

        public string TALRERIOEventDate { get; set; }

        public string HeaderScript { get; set; }

        public string BodyScript { get; set; }

        public string FooterScript { get; set; }

        public string ProjectTags { get; set; }

        public string DefaultLanguage { get; set; }

        public bool DisableCookieConsent { get; set; }

        public bool IsIframe { get; set; }

        public int? ParentProjectId { get; set; }

        /// <summary>
        /// Only the two account-based stream types count as having users. Every other StreamType
        /// reports false.
        /// </summary>
        public bool HasUsers { 
            get
            {
                return this.StreamType == StreamType.UserAccounts || this.StreamType == StreamType.UserAccountsWithIndividualStreams;
            }
        }

        /// <summary>
        /// This is the open time converted to UTC in round-trip ("o") format. It is empty when
        /// OpenDate or TimezoneLocale is missing, so callers must handle "" before parsing.
        /// </summary>
        public string WebTimeString
        {
            get
            {
                if (!this.OpenDate.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return "";
                }

                var date = this.GetCountdownUTC();

                return date.ToString("o");
            }
        }

        /// <summary>
        /// Status colour by schedule: grey when unscheduled, blue before the start, red while the
        /// event runs, yellow after the end. If EventDuration is null, EndDateUTC is null and the
        /// comparison is false, so a started event shows yellow.
        /// </summary>
        public string StatusStyle
        {
            get
            {
                if (!this.OpenDate.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return "grey";
                }

                if (this.StartDateUTC > DateTime.UtcNow) return "blue";

                if (this.EndDateUTC > DateTime.UtcNow) return "red";

                return "yellow";
            }
        }

        public bool HasCountdown
        {
            get
            {
                // DisableCountdown takes priority. The date checks must come before
                // GetCountdownUTC, which reads OpenDate.Value and would throw without them.
                if (this.DisableCountdown || !this.OpenDate.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return false;
                }

                //Show Countdown if > Now
                if (this.GetCountdownUTC() > DateTime.UtcNow)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Formats the time left as dd:hh:mm:ss. For example, 1 day 2 h 3 min 4 s left gives
        /// "01:02:03:04".
        /// </summary>
        public string CountdownString 
        {
            get
            {
                if (!this.OpenDate.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return "";
                }

                // After the open time has passed, the difference is negative and each part formats
                // with a leading minus sign.
                var difference = this.GetCountdownUTC() - DateTime.UtcNow;

                var days = difference.Days.ToString("##00");
                var hours = difference.Hours.ToString("00");
                var minutes = difference.Minutes.ToString("00");
                var seconds = difference.Seconds.ToString("00");

                return $"{days}:{hours}:{minutes}:{seconds}";
            }
        }

        public DateTime? StartDateUTC
        {
            get
            {
                if (!this.OpenDate.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return null;
                }

                TimeZoneInfo tzi = TimeZoneConverter.TZConvert.GetTimeZoneInfo(this.TimezoneLocale);

                // OpenDate is stored as wall-clock time in TimezoneLocale. Its Kind is reset to
                // Unspecified so the conversion uses the zone instead of treating the value as
                // local or UTC.
                return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(OpenDate.Value, DateTimeKind.Unspecified), tzi);
            }
        }

        public DateTime? EndDateUTC
        {
            get
            {
                // The end time is only known when the duration is set. OpenDate plus EventDuration
                // minutes is converted with the event's zone, so a DST shift inside the event is
                // applied at the end.
                if (!this.OpenDate.HasValue || !this.EventDuration.HasValue || string.IsNullOrEmpty(this.TimezoneLocale))
                {
                    return null;
                }

                TimeZoneInfo tzi = TimeZoneConverter.TZConvert.GetTimeZoneInfo(this.TimezoneLocale);

                return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(OpenDate.Value.AddMinutes(this.EventDuration.Value), DateTimeKind.Unspecified), tzi);
            }
        }

        /// <summary>
        /// Precondition: OpenDate has a value and TimezoneLocale is set. Every caller checks both
        /// before calling.
        /// </summary>
        private DateTime GetCountdownUTC()
        {
            TimeZoneInfo tzi = TimeZoneConverter.TZConvert.GetTimeZoneInfo(this.TimezoneLocale);

            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(OpenDate.Value, DateTimeKind.Unspecified), tzi);
        }

        public DateTime? OpenDate { get; set; }

        public int? EventDuration { get; set; }

        //this must be one of https://nodatime.org/TimeZones
        public string TimezoneLocale { get; set; }

        public bool DisableCountdown { get; set; }

        public string CountdownBackground { get; set; }

        public string VideoBackgroundPoster { get; set; }

        public bool NativePlayback { get; set; }

        public bool ClientHosted { get; set; }

        public string AnonymousStreamUrl { get; set; }

        public string HostedStreamEmbed { get; set; }

        #region Cookies


        /// <summary>
        /// This is the name of a cookie set when the user created a Temporary Account
        /// Temporary accounts have limited access to Screenings.
        /// </summary>
        public const string TempAccessCookie = "projectAccess-{0}";

        #endregion

        public string AnonymousPassword { get; set; }

        public NickNameSetting NickNameSetting { get; set; }

        public Project ParentProject { get; set; }

        public Domain Domain { get; set; }

        /// <summary>
        /// Looks up a localised string for this project. English is the default language.
        /// </summary>
        public string GetString(string nameofString, string language = "English")
        {
            return Strings.Get(ProjectId, nameofString, language);
        }

        /// <summary>
        /// Sets the Server and GPU for each user. Assumes processors are split evenly
        /// </summary>
        public void SetServers(DefaultSetting defaults)
        {
            // GPUSetting is a comma-separated list of per-GPU user capacities for one server, such
            // as "2,3". A non-numeric entry makes int.Parse throw.
            int[] gpus = defaults.GPUSetting.Split(',').Select(int.Parse).ToArray();

            //set required servers
            int servers = (Users.Count - 1) / gpus.Sum() + 1;
            RequiredServers = servers;

            int loc = 0;
            int count = Users.Count;
            // Round i fills slot i of every GPU that has more than i slots, spreading one user
            // across each server in turn. Users get assigned in list order.
            for(int i = 0; loc < count; i++)
            {
                int gpu = 0;
                foreach (int per in gpus)
                {
                    //break if no users left
                    if (loc >= count) break;

                    //check Gpu count
                    if (i + 1 > per)
                    {
                        gpu++;
                        continue;
                    }

                    //loop servers
                    for (int s = 1; s <= servers; s++)
                    {
                        //break if no users left
                        if (loc >= count) break;

                        Users[loc].Server = s;
                        Users[loc].GPU = gpu;
                        loc++;
                    }
                    gpu++;
                }
            }
        }

        public Project Clone()
        {
            // This is a shallow copy. Lists, navigation properties and Key are shared with the
            // source, so changing a collection on the clone changes the original.
            return (Project)MemberwiseClone();
        }

        public string PlayerControlsColor { get; set; }

        public string EventBackgroundColor { get; set; }

        public string EventForegroundColor { get; set; }

        public string Title { get; set; }
        public string BrowserTabTitle { get; set; }
        public string IntroText { get; set; }
        public string PostVideoText { get; set; }
        public string QuestionText { get; set; }

        public bool HideHeader { get; set; }

        public bool HideFooter { get; set; }

        public bool FullWidth { get; set; }

        public Layout Layout { get; set; }
        public ChatSetting ChatSetting { get; set; } = ChatSetting.None;

        public string CustomLogoUrl { get; set; }

        public string CustomCssUrl { get; set; }

        public string CustomFontUrl { get; set; }

        public string CustomPlayButtonUrl { get; set; }

        /// <summary>
        /// A 12-hex-character key from a new GUID. It appears in the stream, play and moderator
        /// URLs.
        /// </summary>
        public string Key { get; set; } = Guid.NewGuid().ToString().Replace("-", "")[..12];


        public string EventBriteAPIKey { get; set; }

        public string EventBriteEventId { get; set; }

        #region Check Automation

        public DateTimeOffset? EventBriteLastChecked { get; set; }

        /// <summary>
        /// The last checked EventBrite MaxAttendeeId
        /// </summary>
        public string EventBriteMaxAttendeeId { get; set; }

        #endregion


        #region Navigation Properties
        public List<ArtistProfile> ArtistProfiles { get; set; } = new List<ArtistProfile>();

        public List<ProjectAttendee> ProjectAttendees { get; set; } = new List<ProjectAttendee>();

        public List<ProjectInfoSection> ProjectInfoSections { get; set; } = new List<ProjectInfoSection>();

        public List<Question> Questions { get; set; } = new List<Question>();

        public List<ProjectContent> ProjectContents { get; set; } = new List<ProjectContent>();

        public List<ProjectUser> Users { get; set; } = new List<ProjectUser>();

        public List<Project> ChildProjects { get; set; } = new List<Project>();

        public List<Language> OtherLanguages { get; set; } = new List<Language>();

        #endregion
    }
}
