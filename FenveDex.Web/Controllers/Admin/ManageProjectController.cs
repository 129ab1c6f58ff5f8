/*
 * Serves the admin pages and JSON endpoints through which project settings, content blocks, artist
 * profiles, info sections, languages, users, attendee data and collected data are managed. Every
 * action first calls HasAccess with the project id from the route, and returns a redirect or a
 * failure object when it fails. Most actions then load entities through the shared Db context,
 * filtered to that project, apply bound form values and save. After a change they call
 * projectCache.Reset with the project key so cached copies are rebuilt. User additions and
 * removals end with SetServers, and project edits that change on-screen event state push the
 * rebuilt dynamic event to clients over the SignalR hub.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenveDex.Core;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.EntityFrameworkCore;
using QRCoder;
using FenveDex.Core.Models.MVC;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using FenveDex.Core.Services;
using Utility = FenveDex.Core.Utility;
using System.ComponentModel.DataAnnotations;
using FenveDex.Core.Models;
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using FenveDex.Web.Hubs;
using FenveDex.Web.Models;

namespace FenveDex.Web.Controllers.Admin
{
    /// <summary>
    /// Route templates below without a leading slash sit under this prefix; the two content routes
    /// start with "/" and so ignore it. The role requirement applies to every action except
    /// NoAccess, and HasAccess adds a per-project check on top of it.
    /// </summary>
    [Route("admin")]
    [Authorize(Roles = "admin,project-admin")]
    public class ManageProjectController : Controller
    {
        /// <summary>
        /// Entity context shared by every action; entities loaded through it are tracked, so
        /// SaveChanges writes the changes bound onto them.
        /// </summary>
        private readonly Db db;
        private UserManager<IdentityUser> userManager;
        private IProjectCache projectCache;
        private ProjectUserService projectUserService;
        private IHubContext<DynamicEventHub, IDynamicEventHubClient> dynamicEventHub;
        private EventBriteTicketService eventBriteTicketService;
        private EventBriteService eventBriteService;
        private ProjectAdminService projectAdminService;

        /// <summary>
        /// All collaborators come from dependency injection and are kept for the lifetime of the
        /// request.
        /// </summary>
        public ManageProjectController(
        Db db,
        UserManager<IdentityUser> userManager,
        IProjectCache projectCache,
        ProjectUserService projectUserService,
        IHubContext<DynamicEventHub, IDynamicEventHubClient> dynamicEventHub,
        EventBriteTicketService eventBriteTicketService,
        EventBriteService eventBriteService,
        ProjectAdminService projectAdminService)
        {
            this.db = db;
            this.userManager = userManager;
            this.projectCache = projectCache;
            this.projectUserService = projectUserService;
            this.dynamicEventHub = dynamicEventHub;
            this.eventBriteTicketService = eventBriteTicketService;
            this.eventBriteService = eventBriteService;
            this.projectAdminService = projectAdminService;
        }

        public class UserUpload
        {
            public string Name { get; set; }
            public string Email { get; set; }
        }

        [Route("upload/s3")]
        [HttpPost]
        public async Task<JsonResult> Upload(IFormFile file, int projectId)
        {
            // The project check runs before anything from the upload is read, so a caller without
            // access gets the JSON failure and nothing is stored.
            if (!HasAccess(projectId))
            {
                return Json(new { success = false, message = "Access denied" });
            }
            var permittedExtensions = new[] { ".png", ".jpg", ".jpeg" };
            // Path.GetFileName drops any directory part of the client-supplied name, so only the
            // bare file name becomes the last segment of the storage key.
            var fileName = Path.GetFileName(file.FileName);
            var ext = Path.GetExtension(fileName).ToLowerInvariant();
            // The extension is lower-cased before the allow-list check, so "Photo.PNG" passes as
            // ".png"; a name with no extension yields an empty string and is refused.
            if (string.IsNullOrEmpty(ext) || !permittedExtensions.Contains(ext))
            {
                return Json(new { success = false, message = "File type not allowed" });
            }
            // Files are stored under a key made of the fixed media prefix, the project id and the
            // file name. For example, project 7 uploading "logo.png" gets the key ending
            // "/media/7/logo.png".
            await S3Uploader.UploadFileAsync(file, null, "silver-screen/media/" + projectId + "/" + fileName);
            // On success the message field carries the public address of the stored file rather
            // than a status text, built from the same key as the upload.
            return Json(new { success = true, message = "https://media-storage.example/silver-screen/media/" + projectId + "/" + fileName });

        }

        [Route("upload/s3/css")]
        [HttpPost]
        public async Task<JsonResult> UploadCss(IFormFile file, int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Json(new { success = false, message = "Access denied" });
            }
            // Same flow as Upload, but only ".css" files are accepted; they land in the same
            // per-project folder as images.
            var permittedExtensions = new[] { ".css" };
            var fileName = Path.GetFileName(file.FileName);
            var ext = Path.GetExtension(fileName).ToLowerInvariant();
            if (string.IsNullOrEmpty(ext) || !permittedExtensions.Contains(ext))
            {
                return Json(new { success = false, message = "File type not allowed" });
            }
            await S3Uploader.UploadFileAsync(file, null, "silver-screen/media/" + projectId + "/" + fileName);
            return Json(new { success = true, message = "https://media-storage.example/silver-screen/media/" + projectId + "/" + fileName });

        }

        [Route("project/{projectId}")]
        [HttpGet]
        public IActionResult ProjectEdit(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Fills ViewData["domains"] for the domain drop-down; it must run before the view
            // renders.
            SetupDomainList();
            // First throws when no project has this id, so an unknown id fails the request instead
            // of rendering an empty form.
            var project = db.Projects.Include(p => p.Domain)
            .Include(p => p.ParentProject)
            .Include(p => p.ArtistProfiles)
            .ThenInclude(a => a.ArtistProfileInfoSections)
            .Include(p => p.ProjectContents)
            .Include(p => p.ProjectInfoSections)
            .Include(p => p.ChildProjects)
            .Include(p => p.OtherLanguages)
            .First(p => p.ProjectId == projectId);

            // Users and attendees are loaded explicitly after the main query rather than through
            // further Include calls, and are attached to the same tracked project.
            db.Entry(project).Collection(p => p.Users).Query().Load();
            db.Entry(project).Collection(p => p.ProjectAttendees).Query().Load();
            // The fallback only affects the model handed to the view; nothing is saved here, so
            // the stored value stays empty until the form is posted.
            if (string.IsNullOrEmpty(project.DefaultLanguage))
            {
                project.DefaultLanguage = "English";
            }
            ViewData["Fonts"] = db.Fonts.ToList();
            return View(project);
        }

        [Route("project/{projectId}")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ProjectEditPost(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // The domain list and the full project graph are rebuilt because an invalid post
            // re-renders the same edit view.
            SetupDomainList();
            var project = db.Projects.Include(p => p.Domain)
            .Include(p => p.ParentProject)
            .Include(p => p.ArtistProfiles)
            .ThenInclude(a => a.ArtistProfileInfoSections)
            .Include(p => p.ProjectContents)
            .Include(p => p.ProjectInfoSections)
            .Include(p => p.ChildProjects)
            .Include(p => p.OtherLanguages)
            .First(p => p.ProjectId == projectId);

            db.Entry(project).Collection(p => p.Users).Query().Load();
            db.Entry(project).Collection(p => p.ProjectAttendees).Query().Load();
            // These values are captured before binding so that, after the save, the code can tell
            // whether anything visible on a live event screen changed.
            bool origIsEndOfEventEnabled = project.IsEndOfEventEnabled;
            string origEndOfEventImage = project.EndOfEventImage;
            bool origTechnicalDifficultiesEnabled = project.IsTechnicalDifficultiesEnabled;
            string origTechnicalDifficultiesImage = project.TechnicalDifficultiesImage;
            DateTime? origOpenDate = project.OpenDate;
            bool origHasCountdown = project.HasCountdown;

            int? origDomainId = project.DomainId;

            // With no property list, every bindable Project property found in the form is copied
            // onto the tracked entity; nothing is written until SaveChanges.
            await TryUpdateModelAsync<Project>(project);
            int? newDomainId = project.DomainId;
            if (project.DomainId != origDomainId)
            {
                var domain = db.Domains.Find(project.DomainId);
                project.DomainId = newDomainId;                
            }

            // A project may use the auto-logout lock type only when it is a dynamic event.
            // Otherwise an error is added, which makes ModelState invalid below.
            if (!project.IsDynamicEvent && project.UserLockType == UserLockType.DynamicEventAutoLogout)
            {
                ModelState.AddModelError("UserLockType", "Cannot use auto-logout unless Dynamic event is enabled");
            }

            ViewData["Fonts"] = db.Fonts.ToList();

            // When validation fails the form is returned unsaved, but the tracked entity already
            // holds the bound values, so the view shows what the user typed.
            if (!ModelState.IsValid)
            {
                return View("~/Views/ManageProject/ProjectEdit.cshtml", project);
            }

            db.SaveChanges();

            // ProjectTags is a comma-separated string. Each name without a matching Tag row gets
            // one; names are compared exactly and are not trimmed.
            if(project.ProjectTags != null)
            {
                var tags = project.ProjectTags.Split(",");

                foreach (var tag in tags)
                {
                    // Each new tag is saved inside the loop, so a repeated name is seen on its
                    // second pass. For "jazz,jazz", the first pass adds "jazz" and the second
                    // finds a count of 1 and skips it.
                    var existingCount = db.Tags.Where(t => t.Name == tag).Count();
                    if (existingCount == 0)
                    {
                        var newTag = new Tag();
                        newTag.Name = tag;
                        db.Tags.Add(newTag);
                        db.SaveChanges();
                    }
                }
            }

            // Runs after the project is saved so the next cache read picks up the new settings.
            projectCache.Reset(project.Key);

            if(project.IsDynamicEvent)
            {
                // A broadcast is sent only for dynamic events and only when one of the six
                // captured display fields differs from its value before binding. Edits to other
                // fields reach clients only through the cache reset.
                if (origIsEndOfEventEnabled != project.IsEndOfEventEnabled
                || origEndOfEventImage != project.EndOfEventImage
                || origTechnicalDifficultiesEnabled != project.IsTechnicalDifficultiesEnabled
                || origTechnicalDifficultiesImage != project.TechnicalDifficultiesImage
                || origOpenDate != project.OpenDate
                || origHasCountdown != project.HasCountdown)
                {
                    // The event is rebuilt from the freshly reset cache, then sent to every client
                    // in the group named "event-" followed by the project key.
                    var dynamicEvent = await projectCache.GetOrCreateDynamicEvent(project.Key, db);
                    await dynamicEventHub.Clients.Group("event-" + project.Key).EventUpdate(dynamicEvent);
                }
            }

            // Flags the view to show a confirmation; the save has already happened.
            ViewData["ProjectUpdated"] = true;
            return View("~/Views/ManageProject/ProjectEdit.cshtml", project);
        }


        /// <summary>
        /// The leading slash makes this an absolute route outside the admin prefix. It answers with
        /// JSON whether access fails or the content is added.
        /// </summary>
        [HttpPost("/project/{projectId}/contents/add")]
        public async Task<JsonResult> AddContent(int projectId, [FromBody] AddProjectContentModel content)
        {
            if (!HasAccess(projectId))
            {
                return Json(new { success = false, message = "Access denied" });
            }
            // The content model comes from the JSON body; projectAdminService performs the insert
            // for this project id.
            await projectAdminService.AddContent(projectId, content);

            return Json(new { success = true, message = "Project updated " + DateTime.Now.ToString() });
        }

        /// <summary>
        /// The return type is object because the method returns either a redirect or a partial
        /// view.
        /// </summary>
        [HttpPost("/project/{projectId}/contents/{projectContentId}/remove")]
        public object RemoveContent(int projectId, int projectContentId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Filtering on both ids means a content id from another project is not found, and
            // First throws instead of deleting it.
            var content = db.ProjectContents.First(p => p.ProjectId == projectId && p.ProjectContentId == projectContentId);
            db.ProjectContents.Remove(content);
            db.SaveChanges();

            // We need to reset the content on the website which otherwise would still show the old content
            Strings.Reset();

            // The project is reloaded with its remaining contents so the returned partial shows
            // the list without the removed item.
            var project = db.Projects.Include(p => p.ProjectContents).First(p => p.ProjectId == projectId);

            return PartialView("~/Views/ManageProject/ProjectContents.partial.cshtml", project);
        }

        [HttpGet("project/{projectId}/artist-profile/add")]
        public IActionResult AddArtistProfile(int projectId, int column)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            var profile = new ArtistProfile();
            profile.ProjectId = projectId;
            // The column index from the query string is passed to the shared add/edit view through
            // ViewData.
            ViewData["column"] = column;
            return View("ArtistProfileAddEdit", profile);
        }

        [HttpPost("project/{projectId}/artist-profile/add")]
        public async Task<IActionResult> AddArtistProfilePost(int projectId, ArtistProfile profile)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // ProjectId is always taken from the route and overwrites any posted value before
            // validation and insert.
            profile.ProjectId = projectId;
            if (!ModelState.IsValid)
            {
                return View("ArtistProfileAddEdit", profile);
            }
            await db.ArtistProfiles.AddAsync(profile);
            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            // SaveChangesAsync has filled in the generated ArtistProfileId, which is used to send
            // the browser to the new profile's edit page.
            return Redirect($"/admin/project/{projectId}/artist-profile/{profile.ArtistProfileId}");
        }

        [HttpGet("project/{projectId}/artist-profile/{artistProfileId}")]
        public async Task<IActionResult> EditArtistProfile(int projectId, int artistProfileId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Both the profile id and the project id must match, so a profile belonging to another
            // project is not found and FirstAsync throws.
            var profile = await db.ArtistProfiles.Include(p => p.ArtistProfileInfoSections).FirstAsync(a => a.ArtistProfileId == artistProfileId && a.ProjectId == projectId);

            return View("ArtistProfileAddEdit", profile);
        }

        [HttpPost("project/{projectId}/artist-profile/{artistProfileId}")]
        public async Task<IActionResult> EditArtistProfilePost(int projectId, int artistProfileId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            var profile = db.ArtistProfiles.Include(p => p.ArtistProfileInfoSections).First(a => a.ArtistProfileId == artistProfileId && a.ProjectId == projectId);

            // Only the five listed properties are bound from the form, so ProjectId and the key
            // cannot be changed through this post.
            await TryUpdateModelAsync<ArtistProfile>(profile, "", a => a.Name, a => a.Description, a => a.WebsiteUrl, a => a.PictureUrl, a => a.Hashtags);
            if (!ModelState.IsValid)
            {
                return View("ArtistProfileAddEdit", profile);
            }

            await db.SaveChangesAsync();

            // The edit view is rendered again with a confirmation flag instead of redirecting.
            ViewData["ProfileUpdated"] = true;

            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);

            return View("ArtistProfileAddEdit", profile);

        }


        [HttpGet("project/{projectId}/artist-profile/{artistProfileId}/remove")]
        public async Task<IActionResult> RemoveArtistProfile(int projectId, int artistProfileId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // The profile must belong to the route's project; it is removed and saved before the
            // project is looked up for the cache reset.
            var profile = await db.ArtistProfiles.FirstAsync(a => a.ArtistProfileId == artistProfileId && a.ProjectId == projectId);

            db.ArtistProfiles.Remove(profile);

            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);

            return Redirect($"/admin/project/{projectId}#settings-tab");
        }

        [HttpGet("project/{projectId}/info-section/add")]
        public IActionResult AddInfoSection(int projectId, int column)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }


            // The add/edit info-section view is shared with artist info sections; the cancel link
            // stored here tells it where to return.
            SetInfoSectionCancelLink(projectId);
            ViewData["column"] = column;
            var section = new ProjectInfoSection();

            return View("InfoSectionAddEdit", section);
        }

        [HttpPost("project/{projectId}/info-section/add")]
        public async Task<IActionResult> AddInfoSectionPost(int projectId, ProjectInfoSection infoSection)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            SetInfoSectionCancelLink(projectId);
            // ProjectId is forced from the route, as with artist profiles, before validation and
            // insert.
            infoSection.ProjectId = projectId;

            if (!ModelState.IsValid)
            {
                return View("InfoSectionAddEdit", infoSection);
            }

            await db.ProjectInfoSections.AddAsync(infoSection);
            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}#contents-tab");

        }



        [HttpGet("project/{projectId}/info-section/{projectInfoSectionId}")]
        public async Task<IActionResult> EditAddInfoSection(int projectId, int projectInfoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }


            SetInfoSectionCancelLink(projectId);

            // Matching on both ids keeps a section id from another project out of reach; a miss
            // throws.
            var section = await db.ProjectInfoSections.FirstAsync(a => a.ProjectInfoSectionId == projectInfoSectionId && a.ProjectId == projectId);

            return View("InfoSectionAddEdit", section);
        }

        [HttpPost("project/{projectId}/info-section/{projectInfoSectionId}")]
        public async Task<IActionResult> EditAddInfoSectionPost(int projectId, int projectInfoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            SetInfoSectionCancelLink(projectId);
            var infosection = await db.ProjectInfoSections.FirstAsync(a => a.ProjectInfoSectionId == projectInfoSectionId && a.ProjectId == projectId);
            // Only title, content, spacer flag, order and mobile state are bound; keys and
            // ownership stay as loaded.
            await TryUpdateModelAsync<ProjectInfoSection>(infosection, "", s => s.Title, s => s.Content, s => s.HasSpacer, s => s.OrderBy, s => s.MobileState);
            if (!ModelState.IsValid)
            {
                return View("InfoSectionAddEdit", infosection);
            }

            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}#contents-tab");
        }

        private void SetInfoSectionCancelLink(int projectId)
        {
            // Sends cancel back to the project page with its settings tab open; both project
            // info-section forms use it.
            ViewData["CancelLink"] = $"/admin/project/{projectId}#settings-tab";
        }

        [HttpGet("project/{projectId}/info-section/{projectInfoSectionId}/remove")]
        public async Task<IActionResult> RemoveInfoSection(int projectId, int projectInfoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Section lookup is scoped to the project, then the section is deleted and the
            // project's cache entry reset.
            var section = await db.ProjectInfoSections.FirstAsync(a => a.ProjectInfoSectionId == projectInfoSectionId && a.ProjectId == projectId);
            db.ProjectInfoSections.Remove(section);
            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}#settings-tab");
        }

        [HttpGet("project/{projectId}/artist-profile/{artistProfileId}/info-section/add")]
        public IActionResult AddArtistInfoSection(int projectId, int artistProfileId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }

            SetArtistInfoSectionCancelLink(projectId, artistProfileId);

            // The shared view is given a plain ProjectInfoSection here, while the matching post
            // binds an ArtistProfileInfoSection from the same form fields.
            var section = new ProjectInfoSection();

            return View("InfoSectionAddEdit", section);
        }

        [HttpPost("project/{projectId}/artist-profile/{artistProfileId}/info-section/add")]
        public async Task<IActionResult> AddArtistInfoSectionPost(int projectId, int artistProfileId, ArtistProfileInfoSection infoSection)
        {
            // Besides project access, the artist profile must exist and belong to this project.
            // Otherwise the new section could be attached to another project's profile.
            if (!HasAccess(projectId) || !db.ArtistProfiles.Any(a => a.ArtistProfileId == artistProfileId && a.ProjectId == projectId))
            {
                return Redirect("/admin/no-access");
            }
            SetArtistInfoSectionCancelLink(projectId, artistProfileId);

            // The owning profile id comes from the route, overriding any posted value.
            infoSection.ArtistProfileId = artistProfileId;
            if (!ModelState.IsValid)
            {
                return View("InfoSectionAddEdit", infoSection);
            }

            await db.ArtistProfileInfoSection.AddAsync(infoSection);
            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}/artist-profile/{artistProfileId}");

        }



        [HttpGet("project/{projectId}/artist-profile/{artistProfileId}/info-section/{infoSectionId}")]
        public async Task<IActionResult> EditArtistInfoSection(int projectId, int artistProfileId, int infoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            SetArtistInfoSectionCancelLink(projectId, artistProfileId);
            // Artist sections have no project column of their own, so project ownership is checked
            // through the ArtistProfile navigation in the query.
            var section = await db.ArtistProfileInfoSection.FirstAsync(a => a.ArtistProfileInfoSectionId == infoSectionId && a.ArtistProfileId == artistProfileId && a.ArtistProfile.ProjectId == projectId);
            return View("InfoSectionAddEdit", section);
        }

        [HttpPost("project/{projectId}/artist-profile/{artistProfileId}/info-section/{infoSectionId}")]
        public async Task<IActionResult> EditArtistInfoSectionPost(int projectId, int artistProfileId, int infoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            SetArtistInfoSectionCancelLink(projectId, artistProfileId);
            var infosection = await db.ArtistProfileInfoSection.FirstAsync(a => a.ArtistProfileInfoSectionId == infoSectionId && a.ArtistProfileId == artistProfileId && a.ArtistProfile.ProjectId == projectId);

            // Binds the same five fields as project info sections, leaving the owning profile
            // unchanged.
            await TryUpdateModelAsync<ArtistProfileInfoSection>(infosection, "", s => s.Title, s => s.Content, s => s.HasSpacer, s => s.OrderBy, s => s.MobileState);
            if (!ModelState.IsValid)
            {
                return View("InfoSectionAddEdit", infosection);
            }

            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}/artist-profile/{artistProfileId}");
        }

        private void SetArtistInfoSectionCancelLink(int projectId, int artistProfileId)
        {
            // Cancel from an artist info-section form returns to that artist profile's edit page.
            ViewData["CancelLink"] = $"/admin/project/{projectId}/artist-profile/{artistProfileId}";
        }

        [HttpGet("project/{projectId}/artist-profile/{artistProfileId}/info-section/{infoSectionId}/remove")]
        public async Task<IActionResult> RemoveArtistInfoSection(int projectId, int artistProfileId, int infoSectionId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // All three ids must agree, section to profile and profile to project, before the
            // delete; a mismatch makes FirstAsync throw.
            var section = await db.ArtistProfileInfoSection.FirstAsync(a => a.ArtistProfileInfoSectionId == infoSectionId && a.ArtistProfileId == artistProfileId && a.ArtistProfile.ProjectId == projectId);
            db.ArtistProfileInfoSection.Remove(section);
            await db.SaveChangesAsync();
            var project = db.Projects.First(p => p.ProjectId == projectId);
            projectCache.Reset(project.Key);
            return Redirect($"/admin/project/{projectId}/artist-profile/{artistProfileId}");
        }

        [HttpGet("project/{projectId}/clear-data")]
        public IActionResult ProjectClearData(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            var project = db.Projects.First(p => p.ProjectId == projectId);

            var model = new ClearDataModel();
            model.Project = project;
            // Counts are read with direct SQL and shown on the confirmation page, so the admin
            // sees what a clear would remove. Messages come from the Questions table.
            model.Messages = Utility.Sql.ExecuteScalar<int>("SELECT COUNT(1) FROM Questions WHERE ProjectId = {0}", project.ProjectId);
            model.TemporaryUsers = Utility.Sql.ExecuteScalar<int>("SELECT COUNT(1) FROM ProjectUsers WHERE ProjectId = {0} AND IsTemporaryUser = 1", project.ProjectId);
            model.Views = Utility.Sql.ExecuteScalar<int>("SELECT COUNT(1) FROM ProjectViews WHERE ProjectId = {0}", project.ProjectId);
            return View(model);
        }

        [HttpPost("project/{projectId}/clear-data")]
        public IActionResult ProjectClearDataPost(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // mode is read from the posted form; int.Parse throws if the field is missing or not a
            // number.
            var mode = int.Parse(Request.Form["mode"]);          
            // Links between questions through ResponseToId are cleared first, so no remaining row
            // points at a question that the next statement deletes.
            Utility.Sql.ExecuteNonQuery("UPDATE Questions SET ResponseToId = NULL WHERE ProjectId = {0} AND ResponseToId IS NOT NULL;", projectId);
            Utility.Sql.ExecuteNonQuery("DELETE FROM Questions WHERE ProjectId = {0};", projectId);
            // Every mode removes the project's questions. Only mode 2 also deletes page views and
            // temporary users, and permanent users are never touched here.
            if(mode == 2)
            {
                Utility.Sql.ExecuteNonQuery("DELETE FROM ProjectViews WHERE ProjectId = {0};", projectId);
                Utility.Sql.ExecuteNonQuery("DELETE FROM ProjectUsers WHERE ProjectId = {0} AND IsTemporaryUser = 1;", projectId);

            }

            return Redirect($"/admin/project/{projectId}");                   
        }

        [Route("project/{projectId}/users")]
        public IActionResult Users(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }

            // Lists every project user, whatever their role, for this project only.
            var users = db.ProjectUsers.Where(u => u.ProjectId == projectId).ToList();
            return View(users);
        }


        [Route("project/{projectId}/users/{projectUserId}")]
        public IActionResult UserView(int projectId, int projectUserId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // The project and its domain are loaded with the user for the view; SetQRCode reads
            // the project's stream type.
            var user = db.ProjectUsers.Include(u => u.Project)
                .ThenInclude(u => u.Domain)
                .First(u => u.ProjectUserId == projectUserId && u.ProjectId == projectId);

            // Sets ViewBag.Image only for individual-stream projects; for other stream types the
            // view gets no image.
            SetQRCode(user);

            return View(user);
        }

        [Route("project/{projectId}/users/{projectUserId}")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> UserViewPost(int projectId, int projectUserId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Project is included because SetQRCode and the redirect choice below both read it.
            var user = db.ProjectUsers.Include(u => u.Project).First(u => u.ProjectUserId == projectUserId && u.ProjectId == projectId);

            // Only name, email, greeting, server and GPU are bound; the key, project and lock
            // fields keep their stored values.
            await TryUpdateModelAsync<ProjectUser>(user, "", u => u.FullName, u => u.Email, u => u.EmailGreeting, u => u.Server, u => u.GPU);
            // Runs before the validity check so an invalid form re-renders with its QR image.
            SetQRCode(user);
            if (!ModelState.IsValid)
            {
                return View("UserView", user);
            }
            await db.SaveChangesAsync();

            // Sends the admin back to the users tab when the project has users, otherwise to the
            // moderators tab.
            if (user.Project.HasUsers)
            {
                return Redirect($"/admin/project/{projectId}#users-tab");
            }
            return Redirect($"/admin/project/{projectId}#moderators-tab");
        }

        private void SetQRCode(ProjectUser user)
        {
            // Only projects with individual streams per user account get a code. It encodes the
            // full name and the user key, separated by a space.
            if (user.Project.StreamType == StreamType.UserAccountsWithIndividualStreams)
            {
                QRCodeGenerator qrGenerator = new QRCodeGenerator();
                // Error-correction level Q is used, and the two flags force UTF-8 encoding with a
                // byte-order mark so non-ASCII names survive.
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(user.FullName + " " + user.Key, QRCodeGenerator.ECCLevel.Q, true, true);
                PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);

                // Each module is drawn 10 pixels wide, black on opaque white, with quiet zones.
                // The PNG bytes go to ViewBag.Image for the view to render.
                var data = qrCode.GetGraphic(10, new byte[] { 0, 0, 0, 255 }, new byte[] { 255, 255, 255, 255 }, drawQuietZones: true);
                ViewBag.Image = data;
            }
        }

        private static byte[] BitmapToBytesCode(Bitmap image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Route("project/{projectId}/users/add")]
        [HttpGet]
        public IActionResult UserAdd(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // ProjectId is preset so the form posts back to the right project.
            var model = new UserAddModel() { ProjectId = projectId };
            return View(model);
        }

        [Route("project/{projectId}/users/add")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> UserAddPost(int projectId, UserAddModel model)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // The route id overrides any posted project id before the duplicate check and user
            // creation.
            model.ProjectId = projectId;
            // Duplicate check is an exact email match within this project only; the same email may
            // exist on other projects.
            if (db.ProjectUsers.Any(u => u.Email == model.Email && u.ProjectId == projectId))
            {
                ModelState.AddModelError("duplicateUser", "This user already exists on this project");
            }
            if (!ModelState.IsValid)
            {
                return View("~/Views/ManageProject/UserAdd.cshtml", model);
            }

            Project project = (await db.Projects.FindAsync(model.ProjectId))!;

            // projectUserService creates the user; a failure leaves ModelState with its error
            // message and nothing further runs.
            var result = await projectUserService.CreateUser(project, model);
            if (!result.Success)
            {
                ModelState.AddModelError("UserAdd", "Failed to add user: " + result.Error);
                return View("~/Views/ManageProject/UserAdd.cshtml", model);
            }

            // Runs after the new user exists so the project's server assignment includes that
            // user.
            await SetServers(projectId);

            if (project.HasUsers)
            {
                return Redirect($"/admin/project/{projectId}#users-tab");
            }
            return Redirect($"/admin/project/{projectId}#moderators-tab");
        }

        [Route("project/{projectId}/users/{projectUserId}/remove")]
        public async Task<IActionResult> UserRemove(int projectId, int projectUserId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // A missing user or one from another project leads back to the admin home instead of
            // throwing.
            ProjectUser? user = await db.ProjectUsers
            .FirstOrDefaultAsync(u => u.ProjectUserId == projectUserId && u.ProjectId == projectId);

            if (user == null)
            {
                return Redirect("/admin");
            }

            // The user's page views are kept, but their IP addresses are cleared first and saved
            // before the user row is deleted.
            var views = db.ProjectViews.Where(v => v.ProjectUserKey == user.Key);

            foreach (var item in views)
            {
                item.IPAddress = null;
            }

            await db.SaveChangesAsync();

            db.ProjectUsers.Remove(user);

            await db.SaveChangesAsync();

            // A login account linked through UserId is deleted through UserManager after the
            // project user row is gone; users without one skip this.
            if (!string.IsNullOrEmpty(user.UserId))
            {
                IdentityUser identityUser = await userManager.FindByIdAsync(user.UserId);
                await userManager.DeleteAsync(identityUser);
            }

            // Server assignment is refreshed now that the user has been removed.
            await SetServers(projectId);

            return Redirect($"/admin/project/{projectId}");
        }

        [Route("project/{projectId}/users/{projectUserId}/toggle-moderator")]
        public async Task<IActionResult> ToggleModerator(int projectId, int projectUserId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // The linked identity user is loaded because role membership is changed on it; the
            // code assumes every user reaching this action has one.
            ProjectUser? user = await db.ProjectUsers
            .Include(u => u.User)
            .FirstOrDefaultAsync(u => u.ProjectUserId == projectUserId && u.ProjectId == projectId);

            if (user == null)
            {
                return Redirect("/admin");
            }

            // The role and the IsModerator flag are flipped together, so the flag mirrors
            // membership in the "moderator" role.
            if (user.IsModerator)
            {
                await userManager.RemoveFromRoleAsync(user.User!, "moderator");
                user.IsModerator = false;
            }
            else
            {
                await userManager.AddToRoleAsync(user.User!, "moderator");
                user.IsModerator = true;
            }

            await db.SaveChangesAsync();

            return Redirect($"/admin/project/{projectId}/users/{projectUserId}");
        }

        [Route("project/{projectId}/users/{projectUserId}/clear-ip-lock")]
        public async Task<IActionResult> ClearIPLock(int projectId, int projectUserId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Clearing both the stored address and the time it was set releases the user's IP lock
            // for the next login.
            var user = db.ProjectUsers.First(u => u.ProjectUserId == projectUserId && u.ProjectId == projectId);
            user.IPAddress = null;
            user.IPAddressLastSetOnLogin = null;
            await db.SaveChangesAsync();
            return Redirect($"/admin/project/{projectId}/users/{projectUserId}");
        }

        [Route("project/{projectId}/users/add-csv")]
        [HttpGet]
        public IActionResult UsersAddCSV(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Renders the CSV upload form for this project.
            Project project = db.Projects.Find(projectId)!;
            return View(project);
        }

        [Route("project/{projectId}/users/add-csv")]
        [HttpPost]
        public async Task<IActionResult> UsersAddCSVPost(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            Project project = (await db.Projects.FindAsync(projectId))!;
            var files = Request.Form.Files;
            // Only the first uploaded file is read; a post with no file re-renders the upload form
            // with an error.
            if (files.Count > 0)
            {
                int usersAdded = 0;
                int line = 0;
                var errors = new List<string>();
                using (var reader = new StreamReader(files[0].OpenReadStream()))
                {
                    // The invariant culture keeps parsing independent of the server locale. With
                    // MissingFieldFound set to null, an absent column yields null instead of
                    // throwing.
                    using (var csv = new CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { MissingFieldFound = null }))
                    {
                        // The first row is read as the header, so fields are then looked up by the
                        // column names Name, Email, Password and EmailGreeting.
                        csv.Read();
                        csv.ReadHeader();
                        while (csv.Read())
                        {
                            line++;
                            try
                            {
                                var password = csv.GetField("Password");
                                var emailGreeting = csv.GetField("EmailGreeting");
                                // Each row is created on its own, so rows added before a failure
                                // stay added and the import continues with the next row.
                                var result = await projectUserService.CreateUser(project, new UserAddModel()
                                {
                                    FullName = csv.GetField("Name"),
                                    Email = csv.GetField("Email").Trim(),
                                    ProjectId = projectId,
                                    Password = password,
                                    EmailGreeting = emailGreeting
                                });

                                if (!result.Success)
                                {
                                    // A failed result is turned into an exception so both kinds of
                                    // failure are reported through the same catch.
                                    throw new Exception(result.Error);
                                }

                                usersAdded++;
                            }
                            catch (Exception e)
                            {
                                // Reading the row fields can itself throw, so a second, shorter
                                // message without name and email is used as a fallback.
                                try
                                {
                                    errors.Add($"Line {line}: Couldn't add user {csv.GetField("Name")} : {csv.GetField("Email")} - {e.Message}");
                                }
                                catch
                                {
                                    errors.Add($"Line {line}: Couldn't add user - {e.Message}");
                                }
                            }

                        }
                    }
                }

                ViewData["usersAdded"] = usersAdded;
                ViewData["errors"] = errors;
                // Server assignment runs once after the whole file rather than per row.
                await SetServers(projectId);
                return View("~/Views/ManageProject/UsersAddCSVSuccess.cshtml", project);
            }
            ModelState.AddModelError("", "You need to upload a csv file");
            return View("~/Views/ManageProject/UsersAddCSV.cshtml", project);
        }



        [Route("project/{projectId}/attendee/{projectAttendeeId}/reset")]
        [HttpGet]
        public async Task<IActionResult> ResetAttendee(int projectId, int projectAttendeeId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }

            // eventBriteTicketService does the reset; this action only checks access and returns
            // to the attendee tab.
            await eventBriteTicketService.ResetTicket(projectId, projectAttendeeId);

            return Redirect($"/admin/project/{projectId}#event-brite-tab");
        }

        [Route("project/{projectId}/update-attendees")]
        [HttpGet]
        public async Task<IActionResult> UpdateAttendees(int projectId)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }

            var project = db.Projects.Find(projectId)!;

            // The log row records which project was checked and is saved before the update runs.
            // If the update throws, a record without an end time remains.
            var log = new EventBriteLog();
            log.ProjectsChecked = project.ProjectId.ToString();

            await db.EventBriteLogs.AddAsync(log);
            await db.SaveChangesAsync();

            // The log entry is passed to eventBriteService so it can record against it; afterwards
            // the end time is stamped and saved.
            await eventBriteService.UpdateAttendeesByProject(project, log);
            log.Ended = DateTimeOffset.Now;
            await db.SaveChangesAsync();

            // The project is reloaded with its attendees so the returned partial reflects the
            // update.
            project = db.Projects.Include(p => p.ProjectAttendees).First(p => p.ProjectId == projectId);

            return PartialView("ProjectEventBrite.partial", project);
        }

        [Route("project/{projectId}/languages/add")]
        [HttpPost]
        public JsonResult AddLanguages(int projectId, string addedLanguages, string removedLanguages)
        {
            if (!HasAccess(projectId))
            {
                return Json(new { success = false });
            }
            // Both arguments are comma-separated language names; each list is handled only when
            // non-empty.
            if (!string.IsNullOrEmpty(addedLanguages))
            {
                var languages = addedLanguages.Split(",");
                foreach (var language in languages)
                {
                    // A name already on the project is skipped. Saving inside the loop means a
                    // name repeated in one list is added only once.
                    if (!db.Languages.Any(l => l.Name == language && l.ProjectId == projectId))
                    {
                        var l = new Language();
                        l.ProjectId = projectId;
                        l.Name = language;

                        db.Languages.Add(l);
                        db.SaveChanges();
                    }
                }
            }
            if (!string.IsNullOrEmpty(removedLanguages))
            {
                var languages = removedLanguages.Split(",");
                foreach (var language in languages)
                {
                    // First throws when a name to remove is not on the project. Names handled
                    // before that point are already deleted, since each removal is saved at once.
                    var l = db.Languages.First(l => l.ProjectId == projectId && l.Name == language);
                    db.Languages.Remove(l);
                    db.SaveChanges();
                }
            }
            return Json(new { success = true });
        }

        [Route("project/{projectId}/languages/add/{language}")]
        [HttpGet]
        public IActionResult AddLanguage(int projectId, string language)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }
            // Adding an existing language does nothing, and the redirect to the languages tab
            // happens either way.
            if (!db.Languages.Any(l => l.Name == language && l.ProjectId == projectId))
            {
                var l = new Language();
                l.ProjectId = projectId;
                l.Name = language;

                db.Languages.Add(l);
                db.SaveChanges();
            }
            return Redirect($"/admin/project/{projectId}#languages-tab");
        }

        [Route("project/{projectId}/languages/remove/{language}")]
        [HttpGet]
        public IActionResult RemoveLanguage(int projectId, string language)
        {
            if (!HasAccess(projectId))
            {
                return Redirect("/admin/no-access");
            }

            // First throws when the language is not on this project.
            var l = db.Languages.First(l => l.ProjectId == projectId && l.Name == language);
            db.Languages.Remove(l);
            db.SaveChanges();

            return Redirect($"/admin/project/{projectId}#languages-tab");
        }

        /// <summary>
        /// Target of every access-denied redirect. AllowAnonymous lifts the class-level role
        /// requirement so anyone sent here can see the page.
        /// </summary>
        [Route("no-access")]
        [AllowAnonymous]
        public IActionResult NoAccess()
        {
            return View();
        }


        private async Task SetServers(int projectId)
        {

            // Users are loaded with the project before Project.SetServers is called with the first
            // DefaultSettings row; other stream types return before any settings are read.
            var project = await db.Projects.Include(p => p.Users).FirstAsync(p => p.ProjectId == projectId);
            if (project.StreamType != StreamType.UserAccountsWithIndividualStreams)
            {
                return;
            }
            // FirstAsync throws when no default settings row exists.
            var setting = await db.DefaultSettings.FirstAsync();
            project.SetServers(setting);
            await db.SaveChangesAsync();
        }



        private bool HasAccess(int projectId)
        {
            // The admin role grants every project. A project-admin needs a ProjectUsers row
            // linking the id from User.Id() to this project.
            if (User.IsInRole("admin"))
            {
                return true;
            }
            string userId = User.Id();
            if (db.ProjectUsers.Any(p => p.UserId == userId && p.ProjectId == projectId))
            {
                return true;
            }
            return false;
        }
        private void SetupDomainList()
        {
            // Builds the domain drop-down items from every Domain row, with the id as the value
            // and the name as the text.
            var domains = db.Domains.Select(d => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem()
            {
                Text = d.DomainName,
                Value = d.DomainId.ToString()
            }).ToList();

            // The first domain is marked selected by default; First throws when there are no
            // domains.
            domains.First().Selected = true;
            ViewData["domains"] = domains;
        }
    }

}
