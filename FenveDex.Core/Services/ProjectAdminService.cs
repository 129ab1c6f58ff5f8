/*
 * Manages projects: fills defaults for a new one, copies, edits localized content, archives,
 * restores and deletes. CopyProject saves the clone first so its generated ProjectId can be put on
 * the copied content, artist profile and info section rows, then sets ParentProjectId and DomainId
 * with SQL. ArchiveProject anonymises each project user and removes login accounts that no other
 * live project uses. DeleteProject accepts only an archived project. CopyProject and AddContent
 * both call Strings.Reset after writing content rows.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core.Models.MVC;

namespace FenveDex.Core.Services;

public class ProjectAdminService
{
    Db db;

    public ProjectAdminService(Db db)
    {
        this.db = db;
    }

    public Project SetDefaults(Project project)
    {
        // Values come from the first DefaultSettings row, and First throws if that table is empty.
        // The fields after the copied settings get fixed values.
        var defaultSetting = db.DefaultSettings.First();
        project.Created = DateTimeOffset.Now;
        project.XMLEncodingOpacity = defaultSetting.XMLEncodingOpacity;
        project.XMLEncodingLocationX = defaultSetting.XMLEncodingLocationX;
        project.XMLEncodingLocationY = defaultSetting.XMLEncodingLocationY;
        project.XMLEncodingLocationAlignH = defaultSetting.XMLEncodingLocationAlignH;
        project.XMLEncodingLocationAlignV = defaultSetting.XMLEncodingLocationAlignV;
        project.QRPixels1080 = defaultSetting.QRPixels1080;
        project.QRPixels720 = defaultSetting.QRPixels720;
        project.QRPixels480 = defaultSetting.QRPixels480;
        project.Use720AAC = defaultSetting.Use720AAC;
        project.IPAddressUserLockDurationInMinutes = defaultSetting.IPAddressUserLockDurationInMinutes;
        project.EventDuration = defaultSetting.EventDuration;
        project.IsTALRERIOProject = true;
        project.TimezoneLocale = "W. Europe Standard Time";
        project.VideoPlayer = VideoPlayer.Bitmovin;
        project.DefaultLanguage = "English";            
        return project;
    }

    public async Task<Project> CopyProject(int projectIdToCopy, string newName, string projectTags, int? parentProjectId, int? domainId)
    {
        // The related collections are loaded with the project so their rows can be copied below.
        var projectToCopy = db.Projects
            .Include(p => p.ProjectContents)
            .Include(p => p.ArtistProfiles)
            .Include(p => p.ProjectInfoSections)
            .First(p => p.ProjectId == projectIdToCopy);

        // Make copy of project
        var newProject = projectToCopy.Clone();
        // A ProjectId of 0 lets the database assign a new key when the clone is added.
        newProject.ProjectId = 0;
        newProject.Name = newName;
        newProject.DomainId = domainId;
        newProject.ParentProjectId = parentProjectId;
        newProject.ProjectTags = projectTags;
        newProject.Created = DateTimeOffset.Now;
        // The key is the first 12 hex characters of a new GUID with its dashes removed.
        newProject.Key = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 12);
        newProject.IsArchived = false;
        // ParentProjectId is cleared here for every stream type except UserAccounts. The SQL
        // update further down sets it again whenever parentProjectId is given.
        if (newProject.StreamType != StreamType.UserAccounts)
        {
            newProject.ParentProjectId = null;
        }

        // Emptying the clone's content collection stops its rows from being inserted with the
        // project. New content rows are built from the source below instead.
        newProject.ProjectContents = new List<ProjectContent>();

        db.Projects.Add(newProject);
        // The project is saved before its child rows so that newProject.ProjectId holds the
        // generated id they use.
        await db.SaveChangesAsync();

        foreach (var projectContent in projectToCopy.ProjectContents.ToList())
        {
            db.ProjectContents.Add(
                new ProjectContent
                {
                    Content = projectContent.Content,
                    Name = projectContent.Name,
                    Language = projectContent.Language,
                    ProjectId = newProject.ProjectId
                }
            );
        }
        
        foreach (var profile in projectToCopy.ArtistProfiles)
        {
            // Make a copy of artist profile
            profile.ProjectId = newProject.ProjectId;
            // Resetting the key and calling Add makes EF insert the loaded profile as a new row
            // under the new project. The in-memory source entity is reused, not copied.
            profile.ArtistProfileId = 0;
            db.ArtistProfiles.Add(profile);
        }

        foreach (var section in projectToCopy.ProjectInfoSections)
        {
            // Make a copy of project info section
            section.ProjectId = newProject.ProjectId;
            section.ProjectInfoSectionId = 0;
            db.ProjectInfoSections.Add(section);
        }

        await db.SaveChangesAsync();

        if (parentProjectId.HasValue)
        {
            // Use SQL to prevent the EF caching the previous copy of the project object, then overwriting the ParentProjectId.
            db.Database.ExecuteSqlRaw("UPDATE Projects SET ParentProjectId = " + parentProjectId.ToString() + " WHERE ProjectId = " + newProject.ProjectId.ToString());
        }

        // DomainId is also written through SQL, with DBNull when domainId is null, so the stored
        // value matches the argument.
        db.Database.ExecuteSqlRaw("UPDATE Projects SET DomainId = {0} WHERE ProjectId = {1}", (object?)domainId ?? DBNull.Value, newProject.ProjectId);

        Strings.Reset();

        return newProject;
    }

    public async Task AddContent(int projectId, AddProjectContentModel content)
    {
        // Content rows are keyed by name, project and language. A match is updated in place;
        // otherwise a new row is added.
        var item = db.ProjectContents.FirstOrDefault(p => p.Name == content.Name && p.ProjectId == projectId && p.Language == content.Language);
        if (item != null)
        {
            item.Content = content.Content;
        }
        else
        {
            db.ProjectContents.Add(
                new ProjectContent
                {
                    Content = content.Content,
                    Name = content.Name,
                    Language = content.Language,
                    ProjectId = projectId
                }
            );
        }

        await db.SaveChangesAsync();
        // Reset cache
        Strings.Reset();
    }

    /// <summary>
    /// Restoring only clears IsArchived. Data that ArchiveProject anonymised or removed is not
    /// brought back.
    /// </summary>
    public async Task<Project> RestoreProject(int projectId)
    {
        var project = db.Projects.First(p => p.ProjectId == projectId);
        project.IsArchived = false;
        await db.SaveChangesAsync();
        return project;
    }

    public async Task DeleteProject(int projectId)
    {
        var project = db.Projects.First(p => p.ProjectId == projectId);

        // Deletion is refused while the project is live, so ArchiveProject must run first.
        if (!project.IsArchived)
        {
            throw new Exception("Attempted to delete a live project");
        }

        // Remove any data associated with this project
        db.ProjectViews.RemoveRange(db.ProjectViews.Where(v => v.ProjectId == projectId));
        db.Questions.RemoveRange(db.Questions.Where(q => q.ProjectId == projectId));
        db.ProjectAttendee.RemoveRange(db.ProjectAttendee.Where(a => a.ProjectId == projectId));
        // Views, questions, attendees and the project are removed together in one SaveChangesAsync
        // call.
        db.Projects.Remove(project);
        await db.SaveChangesAsync();
    }

    public async Task<Project> ArchiveProject(int projectId)
    {
        // Disabled project and anonymise personal data

        // Remove sensitive information from the ProjectUser record
        var project = await db.Projects
            .Include(p => p.Users)
            .FirstAsync(p => p.ProjectId == projectId);
        // Users are handled one at a time, with a save after each one.
        var users = await db.ProjectUsers.Where(p => p.ProjectId == projectId).ToListAsync();
        foreach (var user in users)
        {
            // Remove sensitive information
            var anyOtherProjects = await db.ProjectUsers.AnyAsync(p => p.ProjectId != projectId && !p.Project.IsArchived && p.UserId == user.UserId);
            // A login account is deleted only when its user has a non-null UserId and belongs to
            // no other non-archived project. Otherwise only the link is cut.
            if (!anyOtherProjects && user.UserId != null)
            {
                // Only delete this account if they don't belong to another of our projects
                var identityUser = await db.Users.FirstAsync(u => u.Id == user.UserId);
                user.UserId = null;     // Remove link
                db.Users.Remove(identityUser);
            }
            else
            {
                // Disassociate account from user record, but leave account there.
                user.UserId = null;
            }
            // The email and full name are replaced with values built from the user's Key, and the
            // IP, greeting and supplied password are emptied.
            user.Email = user.Key + "@example.com";
            user.FullName = user.Key;
            user.IPAddress = "";
            user.EmailGreeting = "";
            user.SuppliedPassword = "";
            await db.SaveChangesAsync();
        }

        // The project is marked archived only after every user has been anonymised.
        project.IsArchived = true;
        await db.SaveChangesAsync();
        return project;
    }
}
