/*
 * Keeps projects, loaded by key, in one process-wide dictionary, so hubs and pages need not query
 * the database on each call; Startup registers it as a singleton. Entries are detached snapshots
 * that include the domain and other languages. They stay until Reset removes the key, after which
 * the next GetOrCreate reloads the project from the database.
 */
using System.Collections.Concurrent;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;
using FenveDex.Core.Models;

namespace FenveDex.Web
{
    public class ProjectCache : IProjectCache
    {
        /// <summary>
        /// Concurrent because requests and hub calls share this singleton; two simultaneous misses
        /// on one key both query, and the last write wins.
        /// </summary>
        private readonly ConcurrentDictionary<string, Project> projects = new ConcurrentDictionary<string, Project>();

        /// <summary>
        /// Null, and nothing cached, when no project has the key.
        /// </summary>
        public async Task<Project> GetOrCreate(string key, Db db)
        {
            if (projects.TryGetValue(key, out var cached))
            {
                return cached;
            }
            // AsNoTracking keeps the cached entity detached from the caller's Db, which the entity
            // outlives.
            var project = await db.Projects.AsNoTracking()
                .Include(p => p.Domain)
                .Include(p => p.OtherLanguages)
                .FirstOrDefaultAsync(p => p.Key == key);
            if (project != null)
            {
                projects[key] = project;
            }
            return project;
        }

        public async Task<DynamicEvent> GetOrCreateDynamicEvent(string key, Db db)
        {
            // Precondition: the key must exist. For an unknown key the project is null and reading
            // its properties throws, which is why DynamicEventHub checks GetOrCreate first.
            var project = await GetOrCreate(key, db);
            return new DynamicEvent
            {
                IsEndOfEventEnabled = project.IsEndOfEventEnabled,
                EndOfEventImage = project.EndOfEventImage,
                IsTechnicalDifficultiesEnabled = project.IsTechnicalDifficultiesEnabled,
                TechnicalDifficultiesImage = project.TechnicalDifficultiesImage,
                OpenTime = project.WebTimeString,
                HasCountdown = project.HasCountdown
            };
        }

        public void Reset(string key)
        {
            projects.TryRemove(key, out _);
        }
    }
}
