/*
 * Holds one named piece of text content for a single project in a single language, tied to its
 * Project through ProjectId.
 */
namespace FenveDex.Core
{
    public class ProjectContent
    {
        #region Enums

        #endregion
        #region Properties
        public int ProjectContentId { get; set; }

        public int ProjectId { get; set; }

        public string Language { get; set; }

        public string Name { get; set; }

        public string Content { get; set; }

        #endregion

        #region Nav Properties

        public Project Project { get; set; }
        #endregion
    }
}
