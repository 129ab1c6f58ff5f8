using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace FenveDex.Core
{
    /// <summary>
    /// Links an identity account to a project, holding that viewer's role flags, stream key, server
    /// and GPU assignment, and IP lock state.
    /// </summary>
    public class ProjectUser
    {
        #region Cookies
        /// <summary>
        /// The cookie key we use for storing the temp user id for page flows.
        /// </summary>
        public const string TempCookieKey = "tempUserId-{0}";

        /// <summary>
        /// The cookie key for the viewer id. This is generated when the user first hits a project screening page.
        /// </summary>
        public const string ViewCookieKey = "_v-{0}";

        #endregion

        #region ViewUrls

        /// <summary>
        /// The moderator URL template.
        /// </summary>
        public const string ModeratorUrlTemplate = @"/moderator/{0}";

        /// <summary>
        /// Users can watch new content for audience/admin views.
        /// </summary>
        public const string WatchUrlTemplate = @"/watch/{0}";

        /// <summary>
        /// Users can watch new content for events with a player.
        /// </summary>
        public const string PlayUrlTemplate = @"/play/{0}";

        /// <summary>
        /// Screen's Old Route /watch
        /// This only exists for the autowatch in email.
        /// </summary>
        public const string StreamUrlTemplate = @"/stream/{0}";

        /// <summary>
        /// The project Admin View
        /// </summary>
        public const string ProjectAdminTemplate = @"/admin/project/{0}";
        #endregion

        public const string UsernameSeparator = "+";


        public int ProjectUserId { get; set; }
        public string UserId { get; set; }
        public int ProjectId { get; set; }

        [EmailAddress]
        public string Email { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// Key identifies this user in the watch and stream URLs. ChatKey is generated separately
        /// from it.
        /// </summary>
        public string Key { get; set; } = Guid.NewGuid().ToString().Replace("-", "")[..12];
        public string ChatKey { get; set; } = Guid.NewGuid().ToString().Replace("-", "")[..12];

        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
        /// <summary>
        /// Server and GPU are written by Project.SetServers. Server numbers start at 1, and GPU
        /// numbers start at 0.
        /// </summary>
        public int Server { get; set; }

        public int GPU { get; set; }

        /// <summary>
        /// Used to set the TOTP challenge to validate the email address. Register flow only
        /// </summary>
        public string EmailGreeting { get; set; }

        /// <summary>
        /// This will be a clear text password that can be used to log in. The user does not have to put this in, but if they do - we will log them in (must include their identity Id). This is pre-created. If not set, then
        /// the user needs to do an email TOTP flow. This is never saved to the database and is used for one time login links.
        /// </summary>
        public string SuppliedPassword { get; set; }

        /// <summary>
        /// Gets a value indicating whether this project user is a Moderator. Moderators are able to answer questions.
        /// </summary>
        public bool IsModerator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is admin. Admins can log in and view pages used to edit this project. If they are not a moderator, they can see the moderator page, but not answer questions.
        /// </summary>
        public bool IsAdmin { get; set; }

        public List<Question> Questions { get; set; } = new List<Question>();

        /// <summary>
        /// If there is a password and we need to allow users to jump directly into the event, that url is here. If there is no password, this turns into the event link itself.
        /// </summary>
        public string ScreeningUrlNoRoot
        {
            get
            {
                // Order matters: the moderator check comes first, so moderators always get the
                // moderator route, whatever the stream type. Project must be loaded.
                if (this.IsModerator) return string.Format(ModeratorUrlTemplate, this.Project.Key);

                if (this.Project.StreamType == StreamType.UserAccountsWithIndividualStreams) 
                    return string.Format(WatchUrlTemplate, this.Key);

                // Like SR Classic only live VOD
                if (this.Project.StreamType == StreamType.UserAccounts)
                    return string.Format(PlayUrlTemplate, this.Project.Key);

                // LIVE only
                return string.Format(StreamUrlTemplate, this.Project.Key);
            }
        }

        /// <summary>
        /// Composed from the streaming server, <see cref="Project.Key"/> and <see cref="Key"/> for individual streams.
        /// Otherwise the project's anonymous stream url.
        /// </summary>
        public string WatchUrl
        {
            get
            {
                if (this.Project != null) 
                {
                    if (this.Project.StreamType == StreamType.UserAccountsWithIndividualStreams)
                    {
                        // StreamingUrl receives the formatted server name, then Project.Key, then
                        // this user's Key.
                        return string.Format(
                               Env.Settings.StreamingUrl,
                               string.Format(
                                       Env.Settings.StreamingServerName,
                                       this.Server
                                   ),
                                   this.Project.Key,
                                   this.Key
                               );
                    } else
                    {
                        return this.Project.AnonymousStreamUrl;
                    }
                }
                // When Project is not loaded, this returns an empty string instead of throwing.
                return "";

            }
        }

        /// <summary>
        /// Gets or sets the password set timestamp.
        /// </summary>
        /// <value>
        /// The password set timestamp.
        /// </value>
        public DateTimeOffset? PasswordSet { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is muted. Moderators and group chats.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is muted; otherwise, <c>false</c>.
        /// </value>
        public bool IsMuted { get; set; }

        /// <summary>
        /// The last ip address stored for this user based on admin settings.
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// If AdminSettings are allowing By SR IP Locking. This allows one IP instance for first login.
        /// If Admins do not use by SR Options, then this will be NULL.
        /// </summary>
        public DateTimeOffset? IPAddressLastSetOnLogin { get; set; }
        
        /// <summary>
        /// Gets when the IP address will no longer be locked. NULL means unlocked. Returns NULL when IPAddressLastSetOnLogin is null.
        /// </summary>
        /// <value>
        /// The ipaddress locked until.
        /// </value>
        public DateTimeOffset? IPAddressLockedUntil { get { if (this.IPAddressLastSetOnLogin == null) return null; return this.IPAddressLastSetOnLogin.Value.AddMinutes(this.Project.IPAddressUserLockDurationInMinutes); } }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is temporary users.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is temporary user; otherwise, <c>false</c>.
        /// </value>
        public bool IsTemporaryUser { get; set; }

        #region Navigation Properties

        public IdentityUser User { get; set; }

        public Project Project { get; set; }

        #endregion
    }
}
