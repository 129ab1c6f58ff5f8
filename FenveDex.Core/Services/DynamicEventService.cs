/*
 * Adds a time-log view row for a project and user key, but skips the insert when that pair's
 * latest row is under 59 seconds old, so repeated calls work as a throttled heartbeat.
 */
using Microsoft.EntityFrameworkCore;
using FenveDex.Core.Models;

namespace FenveDex.Core.Services;

public class DynamicEventService
{
    private readonly Db db;
    public DynamicEventService(Db db)
    {
        this.db = db;
    }

    public async Task UpdateViewTime(int projectId, string userKey, string cookieId)
    {
        // The highest ProjectViewId counts as the latest row, whatever its view type; a row 30
        // seconds old returns early, while one 60 seconds old lets a new row be written.
        var lastView = db.ProjectViews.Where(p=> p.ProjectId == projectId && p.ProjectUserKey == userKey).OrderByDescending(p=> p.ProjectViewId).FirstOrDefault();
        if (lastView != null)
        {
            var timeSince = DateTimeOffset.Now - lastView.Time;
            if (timeSince.TotalSeconds < 59)
            {
                Console.WriteLine("ignored for hearbeat");
                return;
            }
        }

        db.ProjectViews.Add(new ProjectView
        {
            ProjectId = projectId,
            ProjectUserKey = userKey,
            ViewType = ProjectViewType.TimeLog,
            CookieId = cookieId
        });
        await db.SaveChangesAsync();
    }
}
