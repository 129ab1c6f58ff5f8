/*
 * Admin-only MVC endpoints under the admin route: project listing, creation and copying,
 * archiving, restoring and deletion, per-project exports, invitation emails, metrics, admin
 * accounts and fonts. Each action reads or writes through the shared Db context. Longer project
 * work goes to ProjectAdminService, and CSV or email work goes to UserService and Emailer. After a
 * project is archived or restored, its entry in IProjectCache is reset by project key. Several
 * project actions accept a comma-separated list of ids and handle each id in turn. Project
 * creation can chain through a queue of ids to copy, one form post per project.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using FenveDex.Web.Models;
using FenveDex.Core;
using FenveDex.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace FenveDex.Web.Controllers
{
    [Route("admin")]
    [Authorize(Roles = "admin")]
    public class AdminController : Controller
    {
        Db db;
        /// <summary>
        /// Holds options.Value as read once in the constructor, so actions see the Settings
        /// snapshot taken when the controller was built.
        /// </summary>
        Settings settings;
        XmlGenerator xmlGenerator;
        UserManager<IdentityUser> userManager;
        Emailer emailer;
        /// <summary>
        /// Named userNotifier, but typed UserService; it builds the user CSVs and sends the
        /// invitation emails below.
        /// </summary>
        UserService userNotifier;
        IProjectCache projectCache;
        ProjectAdminService projectAdminService;
        public AdminController(
            Db db,
            XmlGenerator xmlGenerator,
            UserService userNotifier,
            UserManager<IdentityUser> userManager,
            IOptions<Settings> options,
            Emailer emailer,
            IProjectCache projectCache,
            ProjectAdminService projectAdminService)
        {
            this.db = db;
            this.xmlGenerator = xmlGenerator;
            this.userManager = userManager;
            this.emailer = emailer;
            this.userNotifier = userNotifier;
            this.projectCache = projectCache;
            this.projectAdminService = projectAdminService;
            this.settings = options.Value;
        }
        [Route("")]
        public IActionResult Projects(bool showArchived = false)
        {
            // The view uses this flag to know which of the two disjoint sets it is showing:
            // archived projects or active ones.
            ViewData["showArchived"] = showArchived;
            // Users and Domain are eager-loaded so the view can read them without further queries.
            var projects = db.Projects.Where(p => p.IsArchived == showArchived).Include(u => u.Users).Include(p => p.Domain).ToList();
            return View(projects);
        }
        [Route("project/tags")]
        [HttpGet]
        public List<string> ProjectTagList()
        {
            // Returns every tag name as a JSON list, which the add form can use for tag
            // suggestions.
            List<string> tagList = db.Tags.Select(t => t.Name).ToList();
            return tagList;
        }
        [Route("project/add")]
        [HttpGet]
        public IActionResult ProjectAdd(string projectIdToCopy = null)
        {
            // projectIdToCopy is a queue of ids. The first id is the project to prefill from, and
            // the rest are carried forward. For "5,8,9", project 5 is loaded and "8,9" is stored
            // for the form to post back. After that post, the redirect below reopens this page
            // with "8,9", and so on until the list runs out.
            if (projectIdToCopy != null)
            {
                string[] split = projectIdToCopy.Split(',');
                // An empty first entry, as in "" or ",", loads no template and leaves ViewData
                // unset.
                if (split[0].Length > 0)
                {
                    ViewData["ProjectToCopy"] = db.Projects.Find(int.Parse(split[0]));
                    ViewData["projectIdToCopy"] = string.Join(",", split.Skip(1));
                }
            }
            // Both dropdowns are rebuilt on every render, because ViewData does not survive
            // between requests.
            SetupDomainList();
            SetupParentProjectsList();
            return View();
        }

        [Route("project/add")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ProjectAddPost(Project project)
        {
            if (!ModelState.IsValid)
            {
                // On a validation failure the form is redisplayed, so the dropdown data it needs
                // must be rebuilt first.
                SetupParentProjectsList();
                SetupDomainList();
                return View("~/Views/Admin/ProjectAdd.cshtml", project);
            }

            // ProjectTags is a comma-separated string. Any name not yet in Tags is inserted as a
            // new Tag row.
            if (project.ProjectTags != null)
            {
                var tags = project.ProjectTags.Split(",");
                foreach (var tag in tags)
                {
                    var count = db.Tags.Where(t => t.Name == tag).Count();
                    if (count == 0)
                    {
                        Tag t = new Tag();
                        t.Name = tag;
                        db.Tags.Add(t);
                        // Saving inside the loop makes the next Count query see the tag just
                        // added. Input such as "a,a" therefore creates only one "a" row.
                        db.SaveChanges();
                    }
                }
            }

            // A projectToCopyId field in the form means the project is copied from an existing
            // one. The service returns the new project, and its id drives the redirect below.
            if (Request.Form["projectToCopyId"].Count > 0)
            {
                int projectToCopyId = int.Parse(Request.Form["projectToCopyId"][0]);
                project = await projectAdminService.CopyProject(projectToCopyId, project.Name,
                    project.ProjectTags, project.ParentProjectId, project.DomainId);
            }
            else
            {
                // Only a newly built project gets the service defaults. A copied project takes its
                // values from its source.
                projectAdminService.SetDefaults(project);

                // ParentProjectId is only allowed on UserAccounts streams
                if (project.StreamType != StreamType.UserAccounts)
                {
                    project.ParentProjectId = null;
                }

                db.Projects.Add(project);
                await db.SaveChangesAsync();
            }

            // A non-empty remainder of the copy queue sends the admin straight to the next project
            // to create. Otherwise the admin lands on the project just made.
            if (Request.Form["projectIdToCopy"][0].Length > 0)
            {
                return Redirect("/admin/project/add?projectIdToCopy=" + Request.Form["projectIdToCopy"][0]);
            }
            return Redirect($"/admin/project/{project.ProjectId}");
        }
        /// <summary>
        /// Fills the parent dropdown with top-level, non-archived UserAccounts projects, shown as
        /// "Name (id)". This matches the rule that only UserAccounts streams may have a parent.
        /// </summary>
        void SetupParentProjectsList()
        {
            var parentProjects = db.Projects
                .Where(p => !p.ParentProjectId.HasValue && !p.IsArchived && p.StreamType == StreamType.UserAccounts)
                .Select(p => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem()
                {
                    Text = p.Name + string.Format(" ({0})", p.ProjectId),
                    Value = p.ProjectId.ToString()
                }).ToList();
            ViewData["parentProjects"] = parentProjects;
        }

        void SetupDomainList()
        {
            var domains = db.Domains.Select(d => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem()
            {
                Text = d.DomainName,
                Value = d.DomainId.ToString()
            }).ToList();
            // Preselects the first domain, so the form always starts with a domain chosen; with no
            // domain rows, First() throws.
            domains.First().Selected = true;
            ViewData["domains"] = domains;
        }

        [Route("project/{projectId}/archive")]
        [HttpGet]
        public IActionResult ProjectArchive(string projectId)
        {
            // The route value may list several ids, as in "3,7". Every entry is parsed as an int,
            // and the view confirms archiving for all of them.
            var split = projectId.Split(",");
            int[] projectIds = Array.ConvertAll(split, s => int.Parse(s));

            var projectsToArchive = db.Projects.Include(p => p.Users).Where(p => projectIds.Contains(p.ProjectId)).ToList();
            // The raw id list is kept as given, so the confirm form can post the same list back to
            // the archive POST.
            ViewData["projectIds"] = projectId;

            return View(projectsToArchive);
        }

        [Route("project/{projectId}/restore")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ProjectRestore(string projectId)
        {
            var split = projectId.Split(",");
            foreach (var p in split)
            {
                // Each id is restored one at a time. The returned project's Key then clears its
                // cache entry, so readers do not keep the archived state.
                var project = await projectAdminService.RestoreProject(int.Parse(p));
                projectCache.Reset(project.Key);
            }

            return Redirect("/admin");
        }

        [Route("project/{projectId}/delete")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ProjectDelete(string projectId)
        {
            var split = projectId.Split(",");
            foreach (var p in split)
            {
                // Deletion goes through the service for each id. The redirect goes to the archived
                // view, since that is where deletable projects are listed.
                await projectAdminService.DeleteProject(int.Parse(p));
            }

            return Redirect("/admin?showArchived=true");
        }

        [Route("project/{projectId}/archive")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ProjectArchivePost(string projectId)
        {
            var split = projectId.Split(",");
            foreach (var p in split)
            {
                // Same flow as restore: archive each id, then reset the cache by the returned
                // project's key.
                var project = await projectAdminService.ArchiveProject(int.Parse(p));
                projectCache.Reset(project.Key);
            }

            return Redirect("/admin");
        }

        [Route("project/{projectId}/users/{projectUserId}/toggle-admin")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ToggleProjectAdmin(int projectId, int projectUserId)
        {
            // The lookup is by ProjectUserId alone; projectId is used only to build the redirect.
            var user = await db.ProjectUsers.Include(u => u.User)
                    .FirstOrDefaultAsync(u => u.ProjectUserId == projectUserId);
            if (user == null)
            {
                return Redirect("/admin");
            }
            // Two things flip together: the identity role "project-admin" on the linked account,
            // and the IsAdmin flag on this project membership. Only the flag is saved by
            // SaveChangesAsync; the role change goes through userManager.
            if (user.IsAdmin)
            {
                await userManager.RemoveFromRoleAsync(user.User, "project-admin");
                user.IsAdmin = false;
            }
            else
            {
                await userManager.AddToRoleAsync(user.User, "project-admin");
                user.IsAdmin = true;
            }
            await db.SaveChangesAsync();
            return Redirect($"/admin/project/{projectId}/users/{projectUserId}");
        }

        [Route("settings")]
        [HttpGet]
        public IActionResult DefaultSettingsEdit()
        {
            ViewData["StaticSettings"] = settings;
            // The default settings live in a single row, and the first row is taken as the one to
            // edit.
            var defaultSettings = db.DefaultSettings.First();
            return View(defaultSettings);
        }

        [Route("settings")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult DefaultSettingsEditPost(DefaultSetting defaultSettings)
        {
            ViewData["StaticSettings"] = settings;
            // Update attaches the posted object as a whole, so every mapped field is written from
            // the form values, including ones the form left blank.
            db.DefaultSettings.Update(defaultSettings);
            db.SaveChanges();

            ViewData["SettingsUpdated"] = true;

            return View("~/Views/Admin/DefaultSettingsEdit.cshtml", defaultSettings);
        }
        [Route("project/{projectId}/xml-generator")]
        [HttpGet]
        public IActionResult XMLGenerator(int projectId)
        {
            // The model gets its own connection string read from Env.Config, apart from the Db
            // context.
            var model = new XmlGeneratorModel(projectId, db, settings, Env.Config.GetConnectionString("zenvevik-preview"));
            model.XmlDocs = xmlGenerator.Generate(projectId);
            return View(model);
        }

        [Route("project/{projectId}/xml-generator/zip-file")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult XmlGeneratorZip(int projectId)
        {
            var project = db.Projects.First(p => p.ProjectId == projectId);
            var bytes = xmlGenerator.GenerateZip(projectId);
            // Spaces are stripped from the project name, and the project key keeps file names
            // apart between projects. For example, name "Spring Launch" and key "ab12" give
            // SpringLaunch_ab12_servers.zip.
            string fileName = project.Name.Replace(" ", "") + "_" + project.Key + "_servers.zip";
            var result = new FileContentResult(bytes, "application/zip")
            {
                FileDownloadName = fileName
            };
            return result;
        }

        [Route("project/{projectId}/users/download-csv")]
        [HttpGet]
        public IActionResult DownloadUsersCSV(int projectId)
        {
            // Domain and Users are loaded because the CSV builder reads both from the project
            // object.
            var project = db.Projects.Include(p => p.Domain).Include(p => p.Users).First(p => p.ProjectId == projectId);
            var csvBytes = userNotifier.GenerateUsersCsv(project);
            string fileName = project.Name.Replace(" ", "") + "_" + project.Key + "_users.csv";
            var result = new FileContentResult(csvBytes, "text/csv")
            {
                FileDownloadName = fileName
            };
            return result;
        }
        [Route("project/{projectId}/user-csv")]
        [HttpGet]
        public IActionResult UserCSV(int projectId, bool reset, bool downloadall = false)
        {
            var project = db.Projects.Include(p => p.Domain).Include(p => p.Users).First(p => p.ProjectId == projectId);
            // The reset flag is passed through to UserService, which decides how passwords are
            // produced for the CSV.
            var csv = userNotifier.GeneratePasswordsWithCsv(project, reset);
            string fileName = project.Name.Replace(" ", "") + "_" + project.Key + "_users.csv";
            var result = new FileContentResult(csv, "text/csv")
            {
                FileDownloadName = fileName
        };
            return result;
        }

        [Route("project/{projectId}/send-emails")]
        [HttpGet]
        public IActionResult SendEmails(int projectId, bool reset)
        {
            var project = db.Projects
                .Include(p => p.Domain)
                .Include(p => p.Users)
                .First(p => p.ProjectId == projectId);

            // The session language, which may be null, selects the email language. The result
            // splits into sent count and errors for the success view.
            var successfulAndErrors = userNotifier.SendEmails(project, reset, this.HttpContext.Session.GetString("language"));
            ViewData["emailsSent"] = successfulAndErrors.EmailsSent;
            ViewData["errors"] = successfulAndErrors.Errors;

            return View("SendEmailsSuccess", project);
        }
        [Route("project/{projectId}/send-emails-supplied-passwords")]
        [HttpGet]
        public IActionResult SendEmailsSuppliedPasswords(int projectId)
        {
            var project = db.Projects
                .Include(p => p.Domain)
                .Include(p => p.Users)
                .First(p => p.ProjectId == projectId);

            // Same as SendEmails, but uses passwords already supplied for the users rather than
            // generating them.
            var successfulAndErrors = userNotifier.SendEmailsSuppliedPasswords(project, this.HttpContext.Session.GetString("language"));
            ViewData["emailsSent"] = successfulAndErrors.EmailsSent;
            ViewData["errors"] = successfulAndErrors.Errors;

            return View("SendEmailsSuccess", project);
        }
        [Route("project/{projectId}/test-email")]
        [HttpGet]
        public IActionResult TestEmail(int projectId)
        {
            var project = db.Projects
                .Include(p => p.Domain)
                .Include(p => p.Users)
                .First(p => p.ProjectId == projectId);
            // The test needs a real project user to build the invite link from, so an empty
            // project returns a plain message instead.
            if (project.Users.Count == 0)
            {
                return Content("You need at least one user added to the project to test the email");
            }
            var userId = User.Id();
            var identityUser = db.Users.Find(userId);

            // The invite uses the first project user's key, name and screening URL. It goes to the
            // signed-in admin's own address with a placeholder password, so no real user is
            // emailed.
            var projectUser = project.Users.First();
            emailer.SendInviteEmail(project, new UserNotifierResult()
            {
                Email = identityUser.Email,
                Key = projectUser.Key,
                Name = projectUser.FullName,
                Password = "dummy-password",
                Url = project.Domain.FullDomainName + projectUser.ScreeningUrlNoRoot,
            }, null, this.HttpContext.Session.GetString("language")).Wait();

            return Content($"Test email sent {DateTime.Now}");
        }

        [HttpGet("project/{projectId}/download-chat")]
        public IActionResult DownloadChat(int projectId)
        {
            var project = db.Projects.Find(projectId);
            // Questions are streamed straight from the query. User is included because each line
            // prints the author's FullName.
            var questions = db.Questions.Include(q => q.User).Where(q => q.ProjectId == projectId);
            StringBuilder sb = new StringBuilder();
            foreach (var question in questions)
            {
                // Content is HTML-decoded, so the text file shows the characters as typed rather
                // than as HTML entities.
                var unencodedQuestion = System.Web.HttpUtility.HtmlDecode(question.Content);
                // Each entry is "added author: text", marked " (DELETED)" when hidden and followed
                // by a blank line.
                sb.Append($"{question.Added} {question.User.FullName}{(question.IsHidden? " (DELETED)": "")}: {unencodedQuestion}");
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
            }
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            string fileName = project.Name.Replace(" ", "") + "_" + project.Key + "_chat.txt";
            var result = new FileContentResult(bytes, "application/text")
            {
                FileDownloadName = fileName
            };
            return result;
        }

        [HttpGet("project/{projectId}/metrics")]
        public async Task<IActionResult> ProjectMetrics(int projectId)
        {
            // The metric service is created per request over this controller's Db rather than
            // injected.
            var projectMetricService = new ProjectMetricService(this.db);
            var metrics = await projectMetricService.GetMetrics(projectId);

            return Json(new
            {
                metrics.Views,
                metrics.UniqueViews,
                metrics.NicknameRegistrations,
                metrics.NicknameRegistrationsPercentage,
                metrics.AskedAQuestion,
                metrics.AskedAQuestionPercentage,
                metrics.TotalQuestions,
                metrics.TotalQuestionsPercentage,
                questionTimeLines = metrics.QuestionTimeLine.Select(q => new
                {
                    key = q.Key.DayOfWeek.ToString().Substring(0, 3) + " " + q.Key.Hour.ToString("00") + ":" + q.Key.Minute.ToString("00"),
                    value = q.Value
                })
            });
        }

        [HttpGet("project/{projectId}/download-metrics")]
        public async Task<IActionResult> DownloadMetrics(int projectId)
        {
            var projectMetricService = new ProjectMetricService(this.db);
            var metricsBytes = await projectMetricService.GetCsvBytes(projectId);

            var project = await db.Projects.FindAsync(projectId);
            return new FileContentResult(metricsBytes, "application/csv")
            {
                FileDownloadName = project.Name.Replace(" ", "") + "_" + project.Key + "_metrics.csv",
            };
        }

        [HttpGet("project/{projectId}/download-time-watched")]
        public async Task<IActionResult> DownloadTimeWatched(int projectId)
        {
            var projectMetricService = new ProjectMetricService(this.db);
            // TimeWatchedReport is called without await, unlike GetCsvBytes above, and returns the
            // bytes directly.
            var metricsBytes = projectMetricService.TimeWatchedReport(projectId);

            var project = await db.Projects.FindAsync(projectId);
            return new FileContentResult(metricsBytes, "application/csv")
            {
                FileDownloadName = project.Name.Replace(" ", "") + "_" + project.Key + "_time_watched.csv",
            };
        }


        [Route("project/{projectId}/create-test-users")]
        [HttpGet]
        public IActionResult CreateTestUsers(int projectId, int count = 1000)
        {
            var project = db.Projects.First(p => p.ProjectId == projectId);
            // Each entry is "Key:ChatKey", read from the new user before SaveChanges, so the
            // values written to the file are the ones assigned at construction.
            var keys = new List<string>(0);
            for (var i = 0; i < count; i++)
            {
                // Test users are flagged temporary and carry a fixed IP address string. The
                // default count is 1000, and all users are saved in one SaveChanges call after the
                // loop.
                var user = new ProjectUser { IPAddress = ":::1", ProjectId = project.ProjectId, IsTemporaryUser = true };
                user.FullName = "TestUser " + user.Key;
                db.ProjectUsers.Add(user);
                keys.Add(user.Key + ":" + user.ChatKey);
            }
            db.SaveChanges();

            // Entries are quoted and comma-joined, as in "k1:c1","k2:c2". With count 0, the file
            // holds just two quote characters.
            var keysBytes = Encoding.UTF8.GetBytes("\"" + string.Join("\",\"", keys) + "\"");
            string fileName = project.Name.Replace(" ", "") + "_" + project.Key + "_testusers.txt";
            var result = new FileContentResult(keysBytes, "application/text")
            {
                FileDownloadName = fileName
            };
            return result;
        }


        [Route("admin-users")]
        public IActionResult AdminUsers()
        {
            // Returns only accounts holding the "admin" role. The role name goes in as the {0}
            // parameter of FromSqlRaw instead of being pasted into the SQL text.
            var adminUsers = db.Users
                .FromSqlRaw("SELECT u.* FROM AspNetUsers u " +
                "JOIN AspNetUserRoles ur ON u.Id = ur.UserId " +
                "JOIN AspNetRoles r ON ur.RoleId = r.Id AND r.Name = {0}", "admin")
                .ToList();

            return View(adminUsers);
        }

        [Route("admin-users/add")]
        public IActionResult AdminUserAdd()
        {
            return View();
        }

        [Route("admin-users/add")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> AdminUserAddPost(AddAdminModel model)
        {
            if (!ModelState.IsValid)
            {
                return View("AdminUserAdd", model);
            }
            IdentityUser user;
            // A new email creates an account and then grants "admin". An existing email is granted
            // "admin" and gets its password replaced with the submitted one.
            if (!db.Users.Any(u => u.UserName == model.Email))
            {
                user = new IdentityUser
                {
                    UserName = model.Email,
                    Email = model.Email,
                    EmailConfirmed = true,
                    LockoutEnabled = false,
                    SecurityStamp = Guid.NewGuid().ToString()
                };
                var passwordHasher = new PasswordHasher<IdentityUser>();
                // The hash is set before CreateAsync, which is called without a password argument,
                // so the account is stored with this hash.
                var passwordHash = passwordHasher.HashPassword(user, model.Password);
                user.PasswordHash = passwordHash;
                var createResult = await userManager.CreateAsync(user);
                if (createResult.Succeeded)
                {
                    // The role is added only after creation succeeds. On failure, the Identity
                    // error descriptions are shown on the form and no role is granted.
                    await userManager.AddToRoleAsync(user, "admin");
                }
                else
                {
                    ModelState.AddModelError("CreatingUser", "Error creating user: " + string.Join(", ", createResult.Errors.Select(e => e.Description)));
                    return View("AdminUserAdd", model);
                }
            }
            else
            {
                user = await userManager.FindByNameAsync(model.Email);
                await userManager.AddToRoleAsync(user, "admin");
                var hasPassword = await userManager.HasPasswordAsync(user);
                if (hasPassword)
                {
                    // Any existing password is removed first. The new hash is then written onto
                    // the entity and saved through db.
                    await userManager.RemovePasswordAsync(user);
                }
                var passwordHasher = new PasswordHasher<IdentityUser>();
                var passwordHash = passwordHasher.HashPassword(user, model.Password);
                user.PasswordHash = passwordHash;
                await db.SaveChangesAsync();
            }
            return Redirect("/admin/admin-users");
        }

        [Route("admin-users/remove/{userId}")]
        [HttpGet]
        public IActionResult AdminUserRemove(string userId)
        {
            var user = db.Users.First(u => u.Id == userId);
            return View(user);
        }

        [Route("admin-users/remove/{userId}")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> AdminUserRemovePost(string userId)
        {
            var user = await userManager.FindByIdAsync(userId);
            // Only the admin role is taken away. The account itself and any other roles remain.
            await userManager.RemoveFromRoleAsync(user, "admin");
            return Redirect("/admin/admin-users");
        }

        [Route("test-email")]
        public ActionResult TestEmail()
        {
            // The test message goes to the signed-in user's identity name.
            emailer.SendTestEmail(this.User.Identity.Name);
            return Content($"Sent {DateTime.Now}");
        }
        #region Fonts
        [Route("fonts")]
        public IActionResult Fonts()
        {
            var fonts = db.Fonts.ToList();
            return View(fonts);
        }

        [Route("fonts/add")]
        public IActionResult FontAdd()
        {
            return View();
        }

        [Route("fonts/add")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> FontAddPost(AddFontModel model)
        {
            if (!ModelState.IsValid)
            {
                return View("FontAdd", model);
            }
            // Font names are treated as unique: posting an existing name updates its Url and Size
            // instead of adding a row.
            if (db.Fonts.Any(f => f.Name == model.Name))
            {
                var existingFont = db.Fonts.First(f => f.Name == model.Name);
                // System fonts cannot be changed here. The form is returned as posted, with no
                // model error added.
                if (existingFont.IsSystemFont)
                {
                    return View("FontAdd", model);
                }
                existingFont.Url = model.Url;
                existingFont.Size = model.Size;
            } else
            {
                var newFont = new Font()
                {
                    Name = model.Name,
                    Url = model.Url,
                    Size = model.Size
                };
                db.Fonts.Add(newFont);
            }
            await db.SaveChangesAsync();

            return Redirect("/admin/fonts");
        }

        [Route("fonts/remove/{fontId}")]
        [HttpGet]
        public IActionResult FontRemove(int fontId)
        {
            var font = db.Fonts.First(f => f.FontId == fontId);
            return View(font);
        }

        [Route("fonts/remove/{fontId}")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> FontRemovePost(int fontId)
        {
            var font = await db.Fonts.FirstAsync(f => f.FontId == fontId);
            // FirstAsync throws if the id is missing, so a stale remove link fails rather than
            // redirecting quietly.
            db.Fonts.Remove(font);
            await db.SaveChangesAsync();
            return Redirect("/admin/fonts");
        }

        [Route("upload/s3/font")]
        [HttpPost]
        public async Task<JsonResult> UploadFont(IFormFile file)
        {
            var allowedTypes = new List<string>() { ".ttf", ".woff", ".woff2" };

            // The public URL is built from the raw upload file name. It serves both as the
            // duplicate check key and as the value returned to the caller.
            var url = $"https://media-bucket.example/silver-screen/media/fonts/" + file.FileName;
            // The extension is lower-cased before the check, so "Font.TTF" passes as ".ttf", while
            // a file with no extension is refused.
            var ext = System.IO.Path.GetExtension(file.FileName).ToLowerInvariant();
            if (string.IsNullOrEmpty(ext) || !allowedTypes.Contains(ext))
            {
                return Json(new { success = false, message = $"File type not allowed" });
            }
            // A URL already stored for a font means this file name was uploaded before. The reply
            // names that font instead of uploading again.
            if (db.Fonts.Any(f => f.Url == url))
            {
                var font = db.Fonts.First(f => f.Url == url);
                return Json(new { success = false, message = $"Font already uploaded as: {font.Name}" });
            }

            await S3Uploader.UploadFileAsync(file, null, $"silver-screen/media/fonts/" + file.FileName);

            // Integer division rounds down. For example, 52,300 bytes gives "51KB", and any file
            // under 1024 bytes reports "0KB".
            var size = (file.Length / 1024).ToString() + "KB";

            // Returns the public URL and size; no Font row is saved here.
            return Json(new { success = true, url = $"{url}", size = $"{size}" });
        }
        #endregion
    }
}
