/*
 * Gives the moderator page its project, project user and breakout rooms, taking the watch link and
 * player flag from a WatchModel, plus a per-user sort key for question threads.
 */
using FenveDex.Core;

namespace FenveDex.Web.Models
{
    public class ModeratorModel
    {
        public Project Project { get; set; } = null!;
        public ProjectUser ProjectUser { get; set; } = null!;
        public List<Project> BreakoutRooms { get; set; } = new List<Project>();

        /// <summary>
        /// A new WatchModel is built on every read, so WatchUrl and YouboraDisabled always follow
        /// the current Project and ProjectUser.
        /// </summary>
        private WatchModel Watch => new WatchModel { Project = Project, User = ProjectUser };

        public string WatchUrl => Watch.WatchUrl;

        public bool YouboraDisabled => Watch.YouboraDisabled;
    }

    /// <summary>
    /// One user's question thread on the moderator page, ordered by its latest question.
    /// </summary>
    public class UserThreadOrder
    {
        public string Key { get; set; } = null!;
        public string FullName { get; set; } = null!;
        public DateTimeOffset MaxAdded { get; set; }
    }
}
