/*
 * Grants an identity user, by UserId, a set of per-area boolean flags for a single project
 * identified by ProjectId, covering areas such as users, settings, contents, streams, chat and
 * metrics.
 */
using Microsoft.AspNetCore.Identity;

namespace FenveDex.Core
{
    public class SuperUserRole
    {
        public int SuperUserRoleId { get; set; }

        public string UserId { get; set; }

        public int ProjectId { get; set; }

        public bool Users { get; set; }

        public bool Settings { get; set; }

        public bool Contents { get; set; }

        public bool Images { get; set; }

        public bool Streams { get; set; }

        public bool Chat { get; set; }

        public bool Metrics { get; set; }

        public bool Languages { get; set; }

        public bool CustomStrings { get; set; }

        public bool Moderators { get; set; }

        public bool Emails { get; set; }

        public bool IFrame { get; set; }

        public bool Preview { get; set; }

        #region Navigation Properties

        /// <summary>
        /// Navigation to the ASP.NET Core Identity user matched by UserId.
        /// </summary>
        public IdentityUser User { get; set; }

        public Project Project { get; set; }
        #endregion
    }
}
