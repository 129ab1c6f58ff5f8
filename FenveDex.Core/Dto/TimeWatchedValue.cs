/*
 * Holds one viewer's watch record: the view cookie and user key, when they were first and last
 * seen, minutes watched, and contact and IP details.
 */
using FenveDex.Core.Services;
using FenveDex.Core.Utility;

namespace FenveDex.Core.Dto;

public class TimeWatchedValue
{
    public string ViewCookie { get; set; }
    public string UserKey { get; set; }
    public DateTimeOffset FirstSeen { get; set; }
    public DateTimeOffset LastSeen { get; set; }
    public int WatchedMinutes { get; set; }
    public string IPAddress { get; set; }
    public string Email { get; set; }
    public string FullName { get; set; }
    public string LastKnownIPAddress { get; set; }
};
