using System.ComponentModel.DataAnnotations.Schema;

namespace FenveDex.Core
{
    /// <summary>
    /// Status log for fetching attendees
    /// </summary>
    public class EventBriteLog
    {
        public int EventBriteLogId { get; set; }
        /// <summary>
        /// Set when the object is created, using the server's local offset.
        /// </summary>
        public DateTimeOffset Started { get; set; } = DateTimeOffset.Now;
        /// <summary>
        /// Null until finished, so a way to see if the thread is still running
        /// </summary>
        public DateTimeOffset? Ended { get; set; }
        /// <summary>
        /// List of EventIds tries to see if they fired.
        /// </summary>
        public string? ProjectsChecked { get; set; }
        /// <summary>
        /// Attendees added to the event project passed in.
        /// </summary>
        public int AttendeesAdded { get; set; }
        /// <summary>
        /// Number of errors
        /// </summary>
        public int Errors { get; set; }
        /// <summary>
        /// Parsed error messages.
        /// </summary>
        public string ErrorMessages { get; set; } = null!;
    }
}
