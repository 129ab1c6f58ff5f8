/*
 * Records one view of a project with its view type, the viewer's user key, cookie id and IP
 * address.
 */
using System;

namespace FenveDex.Core
{
    public class ProjectView
    {
        public int ProjectViewId { get; set; }

        public ProjectViewType ViewType { get; set; }

        public int ProjectId { get; set; }

        public string ProjectUserKey { get; set; }

        public string CookieId { get; set; }

        public string IPAddress { get; set; }

        /// <summary>
        /// Defaults to the moment the object is created.
        /// </summary>
        public DateTimeOffset Time { get; set; } = DateTimeOffset.Now;

        #region Nav Properties
        public Project Project { get; set; }
        #endregion

    }
}
