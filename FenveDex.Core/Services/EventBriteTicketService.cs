/*
 * Checks EventBrite ticket logins against stored attendees and issues a per-project cookie.
 * CheckTicket trims the input and calls CheckOrderEmailPair. That method finds the attendee by
 * project, email and order id, records the first use with the caller's IP, and puts the cookie
 * name and the attendee key into a CheckTicketResult. CheckCookie later matches that cookie value
 * against the same attendee rows. ResetTicket clears the recorded use so the ticket can be claimed
 * again.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using FenveDex.Core.Models.MVC;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FenveDex.Core.Services
{
    public class EventBriteTicketService
    {
        Db db;
        ILogger<EventBriteTicketService> log;

        /// <summary>
        /// Format string for the cookie name; a project key of "abc" gives "ticket_abc".
        /// </summary>
        public const string CookieTemplate = "ticket_{0}";

        public EventBriteTicketService(Db db, ILogger<EventBriteTicketService> log)
        {
            this.db = db;
            this.log = log;
        }

        public async Task<CheckTicketResult> CheckTicket(Project project, string emailAddress, string orderId, string ipAddress, string language)

        {
            var result = new CheckTicketResult();
            // PHP code does this if the order id is "" or the email address is "", although it doesn't make sense:
            if (string.IsNullOrEmpty(emailAddress) || string.IsNullOrEmpty(orderId))
            {
                orderId = orderId.Trim();
            }
            emailAddress = emailAddress.Trim();
            if (!CheckValidOrderId(orderId, result))
            {
                return result;
            }
            // IsValid stays false whenever a check fails, and result.Error then holds the
            // localized reason.
            if (!await CheckOrderEmailPair(project, emailAddress, orderId, ipAddress, language, result))
            {
                return result;
            }

            result.IsValid = true;
            return result;
        }

        public async Task<bool> CheckCookie(Project project, string? key, string ipAddress)
        {
            if (key == null)
            {
                return false;
            }

            // Unless the project uses DynamicEventAutoLogout, the cookie is accepted only from the
            // IP address recorded when the ticket was first used.
            if (project.UserLockType != UserLockType.DynamicEventAutoLogout)
            {
                return await db.ProjectAttendee.AnyAsync(a => a.Project.ProjectId == project.ProjectId && a.Key == key && a.IPAddress == ipAddress);
            }
            else
            {
                return await db.ProjectAttendee.AnyAsync(a => a.Project.ProjectId == project.ProjectId && a.Key == key);
            }
        }

        async Task<bool> CheckOrderEmailPair(Project project, string emailAddress, string orderId, string ipAddress, string language, CheckTicketResult result)
        {
            // The email must equal the stored value exactly once the caller's input has been
            // trimmed; the upper-case email column is not used here.
            var attendee = await db.ProjectAttendee.FirstOrDefaultAsync(a => a.Project.ProjectId == project.ProjectId && a.Email == emailAddress && a.OrderId == orderId);
            if (attendee != null)
            {
                if (attendee.TimeTicketUsed.HasValue)
                {
                    // We throw error if the IP address is different and should be unique
                    if (project.UserLockType != UserLockType.DynamicEventAutoLogout && attendee.IPAddress != ipAddress)
                    {
                        result.Error = Strings.Get(attendee.ProjectId, "EventBrite_Error_Ticket_In_Use", language);
                        return false;
                    }
                    // An already-used ticket is accepted again from the same IP, or from any IP
                    // under DynamicEventAutoLogout. The same attendee key is returned as the
                    // cookie value.
                    result.TicketCookieName = string.Format(CookieTemplate, project.Key);
                    result.TicketCookieValue = attendee.Key;

                }
                else
                {
                    // First use of ticket
                    if (!attendee.TimeTicketUsed.HasValue)
                    {
                        // Recording the time and IP here is what causes a later login from another
                        // address to fail the check above.
                        await MarkTicket(attendee, ipAddress);
                    }
                    result.TicketCookieName = string.Format(CookieTemplate, project.Key);
                    result.TicketCookieValue = attendee.Key;
                }
                return true;
            }
            else
            {
                result.Error = Strings.Get(project.ProjectId, "EventBrite_Error_Ticket_Not_Recognized", language);
                return false;
            }
        }

        bool CheckValidOrderId(string orderId, CheckTicketResult result)
        {
            return true;
        }

        async Task MarkTicket(ProjectAttendee attendee, string ipAddress)
        {
            attendee.TimeTicketUsed = DateTimeOffset.Now;
            attendee.IPAddress = ipAddress;
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Clears the recorded use and IP, so the next CheckTicket for this attendee is treated as
        /// a first use. First throws if no attendee with this id belongs to the project.
        /// </summary>
        public async Task ResetTicket(int projectId, int projectAttendeeId)
        {
            var attendee = db.ProjectAttendee.First(a => a.ProjectAttendeeId == projectAttendeeId && a.Project.ProjectId == projectId);
            attendee.TimeTicketUsed = null;
            attendee.IPAddress = null;
            await db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Filled by CheckTicket. IsValid is set only when every check passes, Error holds a localized
    /// message otherwise, and the cookie name and value are set on success.
    /// </summary>
    public class CheckTicketResult
    {
        public bool IsValid { get; set; }
        public string? Error { get; set; }
        public string? TicketCookieName { get; set; }
        public string? TicketCookieValue { get; set; }
    }


}
