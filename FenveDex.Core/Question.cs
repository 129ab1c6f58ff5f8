using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenveDex.Core
{
    /// <summary>
    /// An audience question or annotation. It can be hidden once answered, and can reply to another
    /// question through ResponseToId.
    /// </summary>
    public class Question
    {
        public int QuestionId { get; set; }

        /// <summary>
        /// Gets or sets the user identifier. Null means it was a dropin.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        public int? UserId { get; set; }

        /// <summary>
        /// Gets or sets the temporary user identifier. Only used if there is no username specified.
        /// </summary>
        /// <value>
        /// The temporary user identifier.
        /// </value>
        public int? TempUserId { get; set; }

        /// <summary>
        /// Gets or sets the project identifier.
        /// </summary>
        /// <value>
        /// The project identifier.
        /// </value>
        public int ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the added.
        /// </summary>
        /// <value>
        /// The added.
        /// </value>
        public DateTimeOffset Added { get; set; } = DateTimeOffset.Now;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool IsHidden { get; set; }

        /// <summary>
        /// When this question has been answered/hidden.
        /// </summary>
        public DateTimeOffset? HiddenOn { get; set; }

        /// <summary>
        /// This question is a response to a Admin post, as annotations. Use this to build annotations.
        /// </summary>
        public int? ResponseToId { get; set; }

        #region Navigation Properties

        public Project Project { get; set; }

        /// <summary>
        /// The User navigation links to ProjectUser through UserId by convention. TempUserId has no
        /// navigation.
        /// </summary>
        public ProjectUser User { get; set; }

        /// <summary>
        /// Self-reference. A question with a null ResponseToId is a top-level post.
        /// </summary>
        [ForeignKey("ResponseToId")]
        public Question ResponseTo { get; set; }

        #endregion
    }
}
