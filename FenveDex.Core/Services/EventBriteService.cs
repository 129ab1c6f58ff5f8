/*
 * Downloads attendee lists from the EventBrite API for active EventBrite projects and stores each
 * attendee whose order id is not yet recorded. UpdateAttendees chooses the projects and calls
 * UpdateAttendeesByProject for each one. That method fetches one page, saves new attendees one at
 * a time, then calls itself with the continuation token until no pages remain. Every call shares
 * one EventBriteLog that counts additions and errors, and the log is written to the database once,
 * after all projects have run.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using FenveDex.Core.Models.EventBrite;
using FenveDex.Core.Models.MVC;
using System.Net.Http.Headers;
using System.Text.Json;

namespace FenveDex.Core.Services;

public class EventBriteService
{
    readonly Db db;
    readonly HttpClient client;
    readonly ILogger<EventBriteService> logger;

    public EventBriteService(Db db, HttpClient client, ILogger<EventBriteService> logger)
    {
        this.db = db;
        this.client = client;
        this.logger = logger;
    }

    public async Task UpdateAttendees()
    {
        // Only projects that are not archived, have EventBrite as stream type, and have both an
        // API key and an event id are polled.
        var projects = db.Projects.Where(p => !p.IsArchived && p.StreamType == StreamType.EventBrite && !string.IsNullOrEmpty(p.EventBriteAPIKey) && !string.IsNullOrEmpty(p.EventBriteEventId)).ToList();
        if (projects.Count == 0)
        {
            // Probably just in setup stage
            return;
        }

        var log = new EventBriteLog();
        // ProjectsChecked is a comma-separated list of project ids, for example "3, 7".
        log.ProjectsChecked = string.Join(", ", projects.Select(p => p.ProjectId));

        // Each project runs in its own try block, so a failure in one is recorded in the log and
        // the remaining projects are still processed.
        foreach (var project in projects)
        {
            try
            {
                await UpdateAttendeesByProject(project, log);
            }
            catch (Exception ex)
            {
                var errorMsg = $"Eventbrite project error {project.ProjectId}: " + ex.Message;
                logger.LogError(ex, errorMsg);
                log.Errors = log.Errors + 1;
                log.ErrorMessages = log.ErrorMessages + (string.IsNullOrEmpty(log.ErrorMessages) ? "" : Environment.NewLine) + errorMsg;
                await db.SaveChangesAsync();
            }
        }

        // The log is new and untracked until this Add, so the SaveChangesAsync calls in the loop
        // do not write it. It is stored here with its final counts and end time.
        await db.EventBriteLogs.AddAsync(log);
        log.Ended = DateTimeOffset.Now;
        await db.SaveChangesAsync();
    }
    
    /// <summary>
    /// continuation is null for the first page and carries the previous page's token afterwards.
    /// The same log passes through every recursive call.
    /// </summary>
    public async Task UpdateAttendeesByProject(Project project, EventBriteLog log, string? continuation = null)
    {
        // EventBrite:ApiUrl gives another API base URL; unset means EventBrite's own.
        var url = (Env.Config?["EventBrite:ApiUrl"] ?? "https://www.eventbriteapi.com") + "/v3/events/" + project.EventBriteEventId + "/attendees/";
        if (!string.IsNullOrEmpty(continuation))
        {
            url = url + "?continuation=" + continuation;
        }

        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(url);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Authorization", "Bearer " + project.EventBriteAPIKey);
        var response = await client.SendAsync(request);
        
        var responseBody = await response.Content.ReadAsStringAsync();

        var result = JsonSerializer.Deserialize<EventBriteAttendeesResult>(responseBody);
        List<ProjectAttendee> existingAttendees = new List<ProjectAttendee>();

        if (result.Pagination == null)
        {
            // Failed, response code was not 2xx. No point in continuing.
            var errorMsg = $"Eventbrite failed to download attendees, response was: " + responseBody;
            logger.LogError(errorMsg);
            log.Errors = log.Errors + 1;
            log.ErrorMessages = log.ErrorMessages + (string.IsNullOrEmpty(log.ErrorMessages) ? "" : Environment.NewLine) + errorMsg;
            await db.SaveChangesAsync();
            return;
        }

        // Stored attendees are loaded only when the page reports a positive object count. The list
        // is read once, before the loop, so it includes attendees saved on earlier pages but not
        // those added on this page.
        if (result.Pagination.ObjectCount > 0)
        {
            existingAttendees = db.ProjectAttendee.Where(p => p.ProjectId == project.ProjectId).ToList();
        }
        foreach (var jsonAttendee in result.Attendees)
        {
            try
            {
                var attendee = GetAttendee(project, jsonAttendee);
                if (!Exists(attendee, existingAttendees))
                {
                    db.ProjectAttendee.Add(attendee);
                    // Each new attendee is saved on its own, so a failed insert does not undo
                    // attendees already added.
                    await db.SaveChangesAsync();
                    log.AttendeesAdded++;
                }
            }
            catch (Exception ex)
            {
                // The attendee that failed to save is let go, so the saves after it can go ahead.
                foreach (var failed in db.ChangeTracker.Entries<ProjectAttendee>().Where(e => e.State == EntityState.Added).ToList())
                {
                    failed.State = EntityState.Detached;
                }
                var errorMsg = "Eventbrite attendee error: " + ex.Message;
                logger.LogError(ex, errorMsg);
                log.Errors = log.Errors + 1;
                log.ErrorMessages = log.ErrorMessages + (string.IsNullOrEmpty(log.ErrorMessages) ? "" : Environment.NewLine) + errorMsg;
                await db.SaveChangesAsync();
            }

        }

        // Pages are followed recursively, one call per page. EventBriteLastChecked is stamped only
        // after the last page has been handled.
        if (result.Pagination.HasMoreItems)
        {
            // Keep going
            await UpdateAttendeesByProject(project, log, result.Pagination.Continuation);
        }
        else
        {
            project.EventBriteLastChecked = DateTimeOffset.Now;
            await db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Maps one JSON attendee to an entity for the project. EmailUpperCase holds the upper-cased
    /// email, and the profile-based fields stay null when the profile is missing.
    /// </summary>
    ProjectAttendee GetAttendee(Project project, EventBriteAttendee jsonAttendee)
    {
        return new ProjectAttendee
        {
            ProjectId = project.ProjectId,
            EventBriteId = jsonAttendee.EventBriteId,
            EventId = jsonAttendee.EventId,
            Name = jsonAttendee.Profile?.Name,
            Email = jsonAttendee.Profile?.Email,
            EmailUpperCase = jsonAttendee.Profile?.Email?.ToUpper(),
            OrderId = jsonAttendee.OrderId,
            Created = jsonAttendee.Created,
            Changed = jsonAttendee.Changed,
            TicketClassId = jsonAttendee.TicketClassId,
            TicketClassName = jsonAttendee.TicketClassName,
            CheckedIn = jsonAttendee.CheckedIn,
            Cancelled = jsonAttendee.Cancelled,
            Refunded = jsonAttendee.Refunded
        };
    }

    /// <summary>
    /// Two attendees count as the same when their OrderId values are equal, whatever their
    /// EventBrite id, name or email.
    /// </summary>
    bool Exists(ProjectAttendee attendee, List<ProjectAttendee> existingAttendees)
    {
        return existingAttendees.Any(e => e.OrderId == attendee.OrderId);
    }


}
