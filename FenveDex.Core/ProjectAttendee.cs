/*
 * Stores one attendee of a project, linked by ProjectId, together with the name, email, order,
 * ticket class and check-in, cancel and refund state grouped under the EventBrite API region, plus
 * when and from which IP address the ticket link was used.
 */
using System;

namespace FenveDex.Core
{
    public class ProjectAttendee
    {
        public int ProjectAttendeeId { get; set; }

        public int ProjectId { get; set; }

        /// <summary>
        /// Defaults to the first 12 hex digits of a new GUID with its dashes removed, so each new
        /// instance gets a random key unless one is assigned.
        /// </summary>
        public string Key { get; set; } = Guid.NewGuid().ToString().Replace("-", "")[..12];

        public string EventBriteId { get; set; }

        public string EventId { get; set; }

        #region EventBrite API

        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Case insensitive uppercase representation of the email for instant searching.
        /// </summary>
        public string EmailUpperCase { get; set; }

        public string OrderId { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset Changed { get; set; }

        public string TicketClassId { get; set; }

        public string TicketClassName { get; set; }

        public bool CheckedIn { get; set; }

        public bool Cancelled { get; set; }

        public bool Refunded { get; set; }

        #endregion Eventbrite API

        /// <summary>
        /// Attendee has clicked the ticket marker link.
        /// </summary>
        public DateTimeOffset? TimeTicketUsed { get; set; }
        public string IPAddress { get; set; }


        public Project Project { get; set; }
    }
}
