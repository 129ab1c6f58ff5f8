/*
 * SignalR hub through which viewer pages subscribe to a project's dynamic-event state and report
 * view time. Both methods first resolve the project key through the shared project cache.
 * JoinEvent adds the connection to the group named "event-" plus the key, which is where
 * EventUpdate pushes arrive, and returns the current state. UpdateViewTime forwards to
 * DynamicEventService only for projects with view-time logging on.
 */
using Microsoft.AspNetCore.SignalR;
using FenveDex.Core;
using FenveDex.Core.Models;
using FenveDex.Core.Services;

namespace FenveDex.Web.Hubs
{
    /// <summary>
    /// Watch pages of dynamic events join their project's group and get its state when an admin
    /// changes it.
    /// </summary>
    public class DynamicEventHub : Hub<IDynamicEventHubClient>
    {
        private readonly Db db;
        private readonly IProjectCache projectCache;
        private readonly DynamicEventService dynamicEventService;

        public DynamicEventHub(Db db, IProjectCache projectCache, DynamicEventService dynamicEventService)
        {
            this.db = db;
            this.projectCache = projectCache;
            this.dynamicEventService = dynamicEventService;
        }

        public async Task<DynamicEvent?> JoinEvent(string projectKey)
        {
            // An unknown key returns null before the connection joins any group, so
            // GetOrCreateDynamicEvent is only reached for keys that resolve to a project.
            if (await projectCache.GetOrCreate(projectKey, db) == null)
            {
                return null;
            }
            await Groups.AddToGroupAsync(Context.ConnectionId, "event-" + projectKey);
            return await projectCache.GetOrCreateDynamicEvent(projectKey, db);
        }

        public async Task UpdateViewTime(string projectKey, string userKey, string cookieId)
        {
            var project = await projectCache.GetOrCreate(projectKey, db);
            // Unknown keys and projects without LogViewTime are ignored silently, with nothing
            // sent back to the client.
            if (project != null && project.LogViewTime)
            {
                await dynamicEventService.UpdateViewTime(project.ProjectId, userKey, cookieId);
            }
        }
    }
}
