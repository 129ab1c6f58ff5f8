/*
 * Serves the viewer-facing pages of a project: signed-in play and watch pages, the moderator page,
 * the anonymous stream page with its password, ticket and nickname gates, and also login, logout,
 * language choice and password reset. The gates share state through cookies named after the
 * project key: projectAccess-, ticket_ and tempUserId- cookies are set by EnterPost,
 * CheckTicketPost and the nickname actions, and then read by Stream after each of them redirects
 * back to /stream. LogView and GetLatestChat are helpers shared by the watch pages. The chosen
 * language lives in the session under "language". DetectProjectFromReturnUrl puts the project
 * named in a return URL into ViewData so the login and reset views can use that project's
 * settings.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc;
using FenveDex.Web.Models;
using FenveDex.Core;
using FenveDex.Core.Localization;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Identity;
using FenveDex.Core.Services;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using static System.Net.Mime.MediaTypeNames;

namespace FenveDex.Web.Controllers
{
    /// <summary>
    /// Most actions that load a project first compare its DomainId with the request's Domain and
    /// redirect to the project's own host when they differ, before any other check.
    /// </summary>
    public class UserController : Controller
    {
        private readonly Emailer emailer;
        private readonly UserManager<IdentityUser> userManager;
        private readonly SignInManager<IdentityUser> signInManager;
        private readonly IProjectCache projectCache;
        private readonly Db db;
        private readonly EventBriteTicketService eventBriteTicketService;

        /// <summary>
        /// Reads the per-request Domain from HttpContext.Items; the "as" cast yields null when the
        /// item is missing or of another type.
        /// </summary>
        public Domain Domain { get { return HttpContext.Items["Domain"] as Domain; } }

        public UserController(
            Db db,
            Emailer emailer,
            SignInManager<IdentityUser> signInManager,
            UserManager<IdentityUser> userManager,
            IProjectCache projectCache,
            EventBriteTicketService eventBriteTicketService)
        {
            this.userManager = userManager;
            this.signInManager = signInManager;
            this.db = db;
            this.projectCache = projectCache;
            this.emailer = emailer;
            this.eventBriteTicketService = eventBriteTicketService;
        }

        /// <summary>
        /// The signed-in player page for a project. It loads the caller's ProjectUser for the
        /// project key, falling back to an admin load, and enforces the IP lock.
        /// </summary>
        [Authorize]
        [Route("play/{projectKey}")]
        public async Task<IActionResult> Play(string projectKey, bool preview = false)
        {
            WatchModel model = new WatchModel();
            var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            // Looks up the project and the current identity's ProjectUser for this key. Project or
            // User can come back null, and the checks below handle each case.
            await model.LoadFromUserSharedStream(db, projectKey, User.Id());
            if (model.Project == null || model.Project.IsArchived)
            {
                return Redirect("/closed-project");
            }
            if (model.User == null)
            {
                // Admins with no ProjectUser of their own are still let in through the admin load,
                // which takes the caller's IP address.
                if (User.IsInRole("admin"))
                {
                    await model.AdminLoadFromUserSharedStream(db, projectKey, ipAddress);
                }
                else
                {
                    // Any other caller without a ProjectUser is signed out and sent back to this
                    // same URL, where [Authorize] then asks for a sign-in.
                    return await RedirectToLogin();
                }                
            }
            if (Domain.DomainId != model.Project.DomainId)
            {
                // Keeps the request path and swaps only the host, so /play/{key} on the wrong
                // domain lands on /play/{key} on the project's domain.
                return Redirect(string.Format("https://{0}{1}", model.Project.Domain.DomainName, Request.Path));
            }
            if (!User.IsInRole("admin"))
            {
                // The lock blocks only when the project uses IPAddressLock, a stored IP exists,
                // and it differs from the request IP. An empty stored IP lets any address in, and
                // admins skip the check entirely.
                if (model.Project.UserLockType == UserLockType.IPAddressLock && !String.IsNullOrEmpty(model.User.IPAddress) && model.User.IPAddress != ipAddress)
                {
                    return View("LockedAccount", model.Project);
                }
            }
            // The null-conditional is needed because the admin branch can leave User unset. A
            // moderator ProjectUser who also holds the moderator role goes to their screening page
            // instead of the player.
            if (model.User?.IsModerator == true && User.IsInRole("moderator"))
            {
                return Redirect(model.User.ScreeningUrlNoRoot);
            }
            if (model.Project.ChatSetting == ChatSetting.GroupChat)
            {
                model.Chat = await GetLatestChat(model.Project.ProjectId);
            }
            // Unlike Stream, this action logs the view without checking IsLoggingDisabled.
            await LogView(model.Project.Key, model.Project.ProjectId, model.User?.Key);
            if (preview)
            {
                // The flag is set after LogView's save, so this action only changes the page being
                // rendered and does not write it back.
                model.Project.DisableCountdown = true;
            }
            ViewData["Fonts"] = db.Fonts.ToList();
            return View("Watch", model);
        }

        /// <summary>
        /// Watch page addressed by a ProjectUser key rather than a project key. Only that user or
        /// an admin may open it.
        /// </summary>
        [Authorize]
        [Route("watch/{userKey}")]
        public async Task<IActionResult> Watch(string userKey)
        {
            WatchModel model = new WatchModel();
            await model.LoadFromWatch(db, userKey);
            // An unknown userKey gives no Project, and is sent on to the user check below.
            if (model.Project != null && Domain.DomainId != model.Project.DomainId)
            {
                return Redirect(string.Format("https://{0}{1}", model.Project.Domain.DomainName, Request.Path));
            }
            // && binds tighter than ||, so this reads as: no user, or (caller not admin and caller
            // is not that user). An admin viewing someone else's key passes; a non-admin viewing
            // another key is signed out and redirected.
            if(model.User == null || !User.IsInRole("admin") && User.Id() != model.User.UserId)
            {
                return await RedirectToLogin();
            }
            if (model.User.IsModerator && User.IsInRole("moderator"))
            {
                return Redirect(model.User.ScreeningUrlNoRoot);
            }
            if(model.User.Project.ChatSetting == ChatSetting.GroupChat)
            {
                model.Chat = await GetLatestChat(model.Project.ProjectId);
            }
            await LogView(model.Project.Key, model.Project.ProjectId, model.User.Key);
            ViewData["Fonts"] = db.Fonts.ToList();
            return View(model);
        }

        /// <summary>
        /// Accepts either a project key or a ProjectUser key, resolves the root project, and shows
        /// the moderator view with all live rooms under that root.
        /// </summary>
        [Route("moderator/{projectKey}")]
        [Authorize(Roles = "admin,moderator")]
        public async Task<IActionResult> Moderator(string projectKey)
        {
            var project = await db.Projects
               .Include(p => p.Domain)
               .Include(p => p.ParentProject)
               .Include(p => p.OtherLanguages)
               .Include(p => p.Questions)
               .ThenInclude(p => p.User)
               .FirstOrDefaultAsync(u => u.Key == projectKey);

            if (project != null && Domain.DomainId != project.DomainId)
            {
                return Redirect(string.Format("https://{0}{1}", project.Domain.DomainName, Request.Path));
            }

            ProjectUser projectUser = null;
            // A key that names no project is tried as a ProjectUser key, and that user's project
            // is used.
            if (project == null)
            {
                var user = await db.ProjectUsers
                .Include(u => u.Project)
                .ThenInclude(p => p.Questions)
                .ThenInclude(p => p.User)
                .Include(u => u.Project)
                .ThenInclude(p => p.Domain)
                .FirstOrDefaultAsync(u => u.Key == projectKey);
                project = user?.Project;
            }

            // Breakout rooms point to their parent, so users are looked up on the root. For
            // example, ProjectId 7 with ParentProjectId 3 gives 3, a top-level project 5 gives 5,
            // and no project gives 0.
            int rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;

            if (project != null)
            {
                var userId = User.Id();
                projectUser = await db.ProjectUsers.FirstOrDefaultAsync(u => u.ProjectId == rootProjectId && u.UserId == userId);
                // An admin with no ProjectUser in the root borrows the first moderator ProjectUser
                // found there, so the page can render with a moderator identity.
                if (projectUser == null && User.IsInRole("admin"))
                {
                    projectUser = await db.ProjectUsers.FirstOrDefaultAsync(u => u.ProjectId == rootProjectId && u.IsModerator);
                }
            }

            if (project == null || projectUser == null || (!User.IsInRole("admin") && User.Id() != projectUser.UserId))
            {
                return await RedirectToLogin();
            }
            // A matched ProjectUser that is not a moderator is sent to its own screening page.
            if (!projectUser.IsModerator)
            {
                return Redirect(projectUser.ScreeningUrlNoRoot);
            }

            // Lists the root and its direct children that are not archived; a child's own children
            // are not included.
            var breakoutRooms = db.Projects.Where(p => !p.IsArchived && (p.ProjectId == rootProjectId || p.ParentProjectId == rootProjectId)).ToList();

            return View(new ModeratorModel()
            {
                Project = project,
                ProjectUser = projectUser,
                BreakoutRooms = breakoutRooms
            });
        }

        /// <summary>
        /// Anonymous stream page: it carries no [Authorize]. It passes the request through the
        /// password gate, the ticket gate and the nickname gate in that order, and each failed gate
        /// redirects to its own form.
        /// </summary>
        [Route("stream/{projectKey}")]
        public async Task<IActionResult> Stream(string projectKey, bool preview = false)
        {
            var project = await db.Projects
                .Include(p => p.Domain)
                .Include(p => p.ProjectInfoSections)
                .Include(p => p.OtherLanguages)
                .Include(p => p.ArtistProfiles)
                .ThenInclude(p => p.ArtistProfileInfoSections)
                .FirstOrDefaultAsync(p => p.Key == projectKey);
            if (project == null || project.IsArchived)
            {
                return Redirect("/closed-project");
            }

            if (Domain.DomainId != project.DomainId)
            {
                return Redirect(string.Format("https://{0}{1}", project.Domain.DomainName, Request.Path));
            }

            // UserAccounts and UserAccountsWithIndividualStreams projects never use this anonymous path.
            if (project.StreamType == StreamType.UserAccounts)
            {
                // These stream types need accounts, so the request goes to the signed-in player or
                // to the login page.
                return Redirect($"/play/{projectKey}");
            }
            else if (project.StreamType == StreamType.UserAccountsWithIndividualStreams)
            {
                return Redirect($"/login");
            }

            var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            WatchModel model = new WatchModel()
            {
                IPAddress = ipAddress
            };
            model.Project = project;

            // The password gate applies only when a password is set and either chat is not
            // PrivateChat or GroupChat, or nicknames are not Default. Projects with nickname-required
            // chat skip this branch, and their password is checked on the choose-nickname form
            // instead.
            if (!String.IsNullOrWhiteSpace(model.Project.AnonymousPassword) && ((model.Project.ChatSetting != ChatSetting.PrivateChat && model.Project.ChatSetting != ChatSetting.GroupChat) || model.Project.NickNameSetting != NickNameSetting.Default))
            {
                // The cookie holds an Identity password hash made by EnterPost. CheckPasswordAsync
                // verifies the project's current AnonymousPassword against it through a throwaway
                // IdentityUser. Changing AnonymousPassword therefore makes older cookies fail, and
                // the visitor must re-enter the new password.
                var savedPasswordHash = Request.Cookies[$"projectAccess-{model.Project.Key}"];
                var correctPassword = false;
                if (!string.IsNullOrWhiteSpace(savedPasswordHash))
                {
                    correctPassword = await userManager.CheckPasswordAsync(
                        new IdentityUser() { PasswordHash = savedPasswordHash },
                        model.Project.AnonymousPassword
                    );
                }
                if (!correctPassword)
                {
                    return Redirect("/enter/" + projectKey);
                }
            }
            // if project is private, not an admin, has not logged in yet and has an eventbrite event associated, check for ticket cookies
            else if (!User.IsInRole("admin") && project.StreamType == StreamType.EventBrite)
            {
                // Because of the else, the ticket check runs only when the password gate above was
                // not applied. Admins skip it.
                var key = Request.Cookies[$"ticket_{project.Key}"];
                var cookieIsValid = await eventBriteTicketService.CheckCookie(project, key, ipAddress);
                if (!cookieIsValid)
                {
                    // if invalid remove the cookie and redirect to ticket form

                    Response.Cookies.Delete($"ticket_{project.Key}");

                    return Redirect("/check-ticket/" + project.Key);
                }
                // The accepted ticket cookie value is passed to the view.
                model.EventBriteKey = key;
            }

            // if project has nicknames, and a nickname has been chosen, get user details and question history
            if (model.Project.ChatSetting == ChatSetting.PrivateChat || model.Project.ChatSetting == ChatSetting.GroupChat)
            {
                var tempUserId = Request.Cookies[$"tempUserId-{model.Project.Key}"];
                if (!string.IsNullOrEmpty(tempUserId))
                {
                    // The cookie only counts if it names a ProjectUser of this same project key,
                    // so a tempUserId cookie copied from another project finds no user.
                    model.User = await db.ProjectUsers.Include(u => u.Project).Include(u => u.Questions).FirstOrDefaultAsync(u => u.Key == tempUserId && u.Project.Key == projectKey);
                    model.Chat = await GetLatestChat(model.Project.ProjectId);
                }
                if (model.User != null)
                {
                    // Replies are all questions whose ResponseToId is one of this user's own
                    // question ids.
                    var questionIds = model.User.Questions.Select(q => q.QuestionId);
                    model.Replies = await db.Questions.Include(q => q.User).Where(q => questionIds.Contains(q.ResponseToId.Value)).ToListAsync();
                }
                else if(model.Project.NickNameSetting == NickNameSetting.Default)
                {
                    // if at this point there isnt a selected user and the nickname setting requires one, redirect to the 
                    // page to choose a nickname
                    return Redirect("/choose-nickname/" + projectKey);
                }
            }

            // The view is recorded only when logging is enabled for the project.
            if (!project.IsLoggingDisabled)
            {
                await LogView(model.Project.Key, model.Project.ProjectId, model.User?.Key);
            }

            if (!string.IsNullOrEmpty(model.Project.IFrameCSP))
            {
                // The project's value becomes the frame-ancestors source list. For example, 'self'
                // produces the header "frame-ancestors 'self'".
                Response.Headers.Add("Content-Security-Policy", "frame-ancestors " + model.Project.IFrameCSP);
            }

            if(preview)
            {
                // Preview only turns off the countdown for this render; nothing is saved after
                // this point in the action.
                model.Project.DisableCountdown = true;
            }

            ViewData["Fonts"] = db.Fonts.ToList();
            return View("Watch", model);
        }

        /// <summary>
        /// Records one ProjectView row per call and saves immediately. A per-project "_v-{key}"
        /// cookie lets repeat visits from the same browser share a CookieId.
        /// </summary>
        private async Task LogView(string projectKey, int projectId, string projectUserKey = null)
        {
            var cookie = Request.Cookies[$"_v-{projectKey}"];
            var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            Guid cookieId = Guid.Empty;
            if (!string.IsNullOrWhiteSpace(cookie))
            {
                // When TryParse fails, cookieId becomes Guid.Empty, so a malformed cookie is
                // treated like a missing one.
                Guid.TryParse(cookie, out cookieId);
            }
            if(cookieId == Guid.Empty)
            {
                cookieId = Guid.NewGuid();
                // The five-argument TimeSpan is days, hours, minutes, seconds, milliseconds, so
                // the cookie lasts ViewCookieLengthDays days. A new cookie is issued only when
                // none was usable.
                Response.Cookies.Append($"_v-{projectKey}", cookieId.ToString(), new Microsoft.AspNetCore.Http.CookieOptions()
                {
                    MaxAge = new TimeSpan(Env.Settings.ViewCookieLengthDays, 0, 0, 0, 0)
                });
            }
            db.ProjectViews.Add(new ProjectView()
            {
                ProjectId = projectId,
                ProjectUserKey = projectUserKey,
                CookieId = cookieId.ToString(),
                IPAddress = ipAddress,
            });
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the last NumberOfPreviousChatMessagesShown visible messages of a project, oldest
        /// first, with each author loaded.
        /// </summary>
        private async Task<List<Question>> GetLatestChat(int projectId)
        {
            // get all the messages
            var chats = await db.Questions
                .Include(q => q.User)
                .Where(q => q.ProjectId == projectId && !q.IsHidden)
                .OrderBy(q => q.Added)
                .ToListAsync();

            // The trimming happens in memory after every visible message has been loaded. With 250
            // messages and a setting of 50, messages 201 to 250 are returned in their original
            // order; a setting of 0 or less returns none.
            chats = chats.TakeLast(Env.Settings.NumberOfPreviousChatMessagesShown).ToList();
            
            return chats;
        }

        /// <summary>
        /// JSON version of the nickname form. It creates or reuses a ProjectUser, sets the
        /// tempUserId cookie, and for group chat returns recent history.
        /// </summary>
        [HttpPost("/pick-nickname/{projectKey}")]
        public async Task<object> ChooseNicknameAjax(string projectKey, [FromBody] ChooseNicknameModel model)
        {
            // FirstAsync throws when no unarchived project has this key, so this action has no
            // closed-project redirect.
            var project = await db.Projects.FirstAsync(p => p.Key == projectKey && !p.IsArchived);
            // A password-protected project takes its password here, as on the choose-nickname
            // form, or the access cookie that the enter page sets.
            var savedPasswordHash = Request.Cookies[$"projectAccess-{project.Key}"];
            // The request passes when the project has no password, when the posted password equals
            // it, or when the access cookie verifies against it. Otherwise it returns a localized
            // login error.
            if (!string.IsNullOrWhiteSpace(project.AnonymousPassword) && project.AnonymousPassword != model.Password
                && (string.IsNullOrWhiteSpace(savedPasswordHash) || !await userManager.CheckPasswordAsync(new IdentityUser() { PasswordHash = savedPasswordHash }, project.AnonymousPassword)))
            {
                return BadRequest(new { Error = Strings.Get(project.ProjectId, "Error_Login", HttpContext.Session.GetString("language")) });
            }
            // A name is required unless nicknames are hidden. A blank name such as "  " is
            // rejected here, before the trim below.
            if (project.NickNameSetting != NickNameSetting.HiddenNick && string.IsNullOrWhiteSpace(model.Name))
            {
                return BadRequest(new { Error = "Please add a nickname" });
            }
            model.Name = model.Name?.Trim();

            var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            ProjectUser user = null;
            // In group chat with visible names, an existing name can be reclaimed only from the
            // same IP address. For example, a second visitor choosing an already-used name from
            // another IP gets the in-use error, while the original visitor returning from the same
            // IP gets the existing user back.
            if (project.ChatSetting == ChatSetting.GroupChat && !(project.NickNameSetting == NickNameSetting.HiddenNick))
            {
                if (await db.ProjectUsers.AnyAsync(u => u.FullName == model.Name && u.ProjectId == project.ProjectId))
                {
                    user = await db.ProjectUsers.FirstOrDefaultAsync(u => u.FullName == model.Name && u.IPAddress == ipAddress && u.ProjectId == project.ProjectId);
                    if (user == null)
                    {
                        return BadRequest(new { Error = "This nickname is already in use" });
                    }
                }
            }

            if (user == null)
            {
                // New users created here are marked temporary.
                user = new ProjectUser()
                {
                    FullName = model.Name,
                    IPAddress = ipAddress,
                    ProjectId = project.ProjectId,
                    IsTemporaryUser = true
                    
                };
                if(project.NickNameSetting == NickNameSetting.HiddenNick)
                {
                    // Hidden nicknames replace any supplied name with "User " followed by the
                    // user's Key.
                    user.FullName = "User " + user.Key;
                }
                db.ProjectUsers.Add(user);
                await db.SaveChangesAsync();
            }           

            // The four-argument TimeSpan is days, hours, minutes, seconds, so a setting of 12
            // keeps the cookie for 12 hours. Stream reads this cookie to find the visitor.
            Response.Cookies.Append($"tempUserId-{project.Key}", user.Key.ToString(), new Microsoft.AspNetCore.Http.CookieOptions()
            {
                MaxAge = new TimeSpan(0, Env.Settings.TempProjectUserCookieLengthHours, 0, 0)
            });
            if (project.ChatSetting == ChatSetting.GroupChat)
            {
                var chats = await GetLatestChat(project.ProjectId);

                // Field names in this object are what the client receives. Name and userId come
                // from the User that GetLatestChat includes.
                return Ok(new {
                    Key = user.Key,
                    ChatKey = user.ChatKey,
                    Chat = chats.Select(q => new
                    {
                        Key = q.QuestionId,
                        Name = q.User.FullName,
                        Date = q.Added,
                        Text = q.Content,
                        responseToId = q.ResponseToId,
                        userId = q.User.Key
                    })
                });
            }
            else
            {
                return Ok(new { Key = user.Key, ChatKey = user.ChatKey });
            }
        }

        /// <summary>
        /// Shows the nickname form; a missing or archived project goes to the closed-project page.
        /// </summary>
        [HttpGet("choose-nickname/{projectKey}")]
        public IActionResult ChooseNickname(string projectKey)
        {
            var project = db.Projects
                .Include(p => p.OtherLanguages)
                .FirstOrDefault(p => p.Key == projectKey && !p.IsArchived);

            if (project == null)
            {
                return Redirect("/closed-project");
            }
            return View(new ChooseNicknameModel()
            {
                Project = project
            });
        }

        /// <summary>
        /// Form version of nickname choice. Every check adds to ModelState before the validity
        /// test, so password and name errors show together on the re-rendered form.
        /// </summary>
        [HttpPost("choose-nickname/{projectKey}")]
        public IActionResult ChooseNicknamePost(string projectKey, ChooseNicknameModel model)
        {
            var project = db.Projects.FirstOrDefault(p => p.Key == projectKey && !p.IsArchived);
            model.Project = project;
            if (project == null)
            {
                return Redirect("/closed-project");
            }

            if (!string.IsNullOrEmpty(model.Name))
            {
                model.Name = model.Name.Trim();
            }

            var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            ProjectUser user = null;

            // The plain password comparison here is the password gate for nickname-chat projects,
            // which Stream lets past its cookie check.
            if (!string.IsNullOrWhiteSpace(project.AnonymousPassword) && project.AnonymousPassword != model.Password)
            {
                ModelState.AddModelError(nameof(model.Password), Strings.Get(project.ProjectId, "Error_Login", HttpContext.Session.GetString("language")));
            }
            if (project.ChatSetting == ChatSetting.GroupChat)
            {
                // Unlike the JSON version, this duplicate-name check applies to every GroupChat
                // project, whatever its nickname setting.
                if (db.ProjectUsers.Any(u => u.FullName == model.Name && u.ProjectId == project.ProjectId))
                {
                    user = db.ProjectUsers.FirstOrDefault(u => u.FullName == model.Name && u.IPAddress == ipAddress && u.ProjectId == project.ProjectId);
                    if (user == null)
                    {
                        ModelState.AddModelError(nameof(model.Name), Strings.Get(project.ProjectId, "Error_Nickname_In_User", HttpContext.Session.GetString("language")));
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(model.Name))
            {
                ModelState.AddModelError(nameof(model.Name), Strings.Get(project.ProjectId, "Error_Nickname_In_User", HttpContext.Session.GetString("language")));
            }

            if (!ModelState.IsValid)
            {
                return View("ChooseNickname", model);
            }

            if (user == null)
            {
                user = new ProjectUser()
                {
                    FullName = model.Name,
                    IPAddress = ipAddress,
                    ProjectId = project.ProjectId
                };
                db.ProjectUsers.Add(user);
                db.SaveChanges();
            }

            // Same cookie name and lifetime as the JSON version. The redirect below lets Stream
            // pick the user up.
            Response.Cookies.Append($"tempUserId-{project.Key}", user.Key.ToString(), new Microsoft.AspNetCore.Http.CookieOptions()
            {
                MaxAge = new TimeSpan(0, Env.Settings.TempProjectUserCookieLengthHours, 0, 0)
            });


            return Redirect($"/stream/{projectKey}");
        }

        /// <summary>
        /// Unlike ChooseNickname, a missing or archived project is passed to the view as null
        /// rather than redirected.
        /// </summary>
        [HttpGet("enter/{projectKey}")]
        public IActionResult Enter(string projectKey)
        {
            var project = db.Projects
                .Include(p => p.OtherLanguages)
                .FirstOrDefault(p => p.Key == projectKey && !p.IsArchived);

            var model = new EnterModel();
            model.Project = project;
            return View(model);
        }

        /// <summary>
        /// Checks the anonymous password and, on success, stores a hash of it as the projectAccess
        /// cookie that Stream and ChooseNicknameAjax verify.
        /// </summary>
        [HttpPost("enter/{projectKey}")]
        public IActionResult EnterPost(string projectKey, EnterModel model)
        {
            var project = db.Projects.FirstOrDefault(p => p.Key == projectKey && !p.IsArchived);
            model.Project = project;
            if (project == null)
            {
                return Redirect("/closed-project");
            }

            if (!string.IsNullOrWhiteSpace(project.AnonymousPassword) && project.AnonymousPassword != model.Password)
            {
                ModelState.AddModelError(nameof(model.Password), Strings.Get(project.ProjectId, "Error_Login", HttpContext.Session.GetString("language")));
            }
            if (!ModelState.IsValid)
            {
                return View("Enter", model);
            }

            PasswordHasher<IdentityUser> passwordHasher = new PasswordHasher<IdentityUser>();
            // The project's password is hashed rather than the typed one; they are equal at this
            // point. PasswordHasher adds a random salt, so each cookie value differs but all
            // verify against the same password.
            var passwordHash = passwordHasher.HashPassword(new IdentityUser(), project.AnonymousPassword);

            Response.Cookies.Append($"projectAccess-{project.Key}", passwordHash, new Microsoft.AspNetCore.Http.CookieOptions()
            {
                MaxAge = new TimeSpan(0, Env.Settings.TempProjectUserCookieLengthHours, 0, 0)
            });

            return Redirect($"/stream/{projectKey}");
        }

        #region eventbrite
        /// <summary>
        /// Shows the ticket form for a cached project; a null project goes to the closed-project
        /// page.
        /// </summary>
        [HttpGet("check-ticket/{projectKey}")]
        public async Task<IActionResult> CheckTicket(string projectKey)
        {
            var model = new CheckTicketModel();
            model.Project = await projectCache.GetOrCreate(projectKey, db);
            if(model.Project == null)
            {
                return Redirect("/closed-project");
            }
            return View(model);
        }

        [HttpPost("check-ticket/{projectKey}")]
        public async Task<IActionResult> CheckTicketPost(string projectKey, CheckTicketModel model)
        {
            // The ticket service is called only when the form is valid and the project exists. Its
            // result supplies both the error text and the cookie to set.
            var valid = true;
            CheckTicketResult ticketResult = null;
            model.Project = await projectCache.GetOrCreate(projectKey, db);
            if (!ModelState.IsValid || model.Project == null)
            {
                valid = false;
            }

            if (valid)
            {
                var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
                // check ticket against eventbrite
                ticketResult = await eventBriteTicketService.CheckTicket(model.Project, model.Email, model.OrderId, ipAddress, HttpContext.Session.GetString("language"));
                if (!ticketResult.IsValid)
                {
                    valid = false;
                }
            }

            if (!valid)
            {
                // A missing project redirects instead of re-showing the form, because the view
                // needs a project.
                if (model.Project == null) {
                    return Redirect("/closed-project");
                }
                if(!string.IsNullOrEmpty(ticketResult?.Error))
                {
                    ModelState.AddModelError("", ticketResult.Error);
                }
                return View("CheckTicket", model);
            }

            // set cookies
            Response.Cookies.Append(ticketResult.TicketCookieName, ticketResult.TicketCookieValue);


            // redirect to wherever
            return Redirect($"/stream/{projectKey}");

        }
        #endregion

        #region language
        /// <summary>
        /// Stores any language string in the session, then returns only to a local path. An
        /// absolute URL to another host is replaced by "/".
        /// </summary>
        [HttpGet("language")]
        public IActionResult SetLanguage(string language = "English", string returnUrl = "/")
        {
            HttpContext.Session.SetString("language", language);
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            return LocalRedirect(returnUrl);
        }
        #endregion

        #region login
        /// <summary>
        /// Login page. When the session has no language yet, the project found in the return URL
        /// sets it.
        /// </summary>
        [HttpGet("login")]
        public async Task<IActionResult> Login(string returnUrl = "/")
        {
            await DetectProjectFromReturnUrl(returnUrl);
            // work out a default language based on project/domain: project  - if not the language used for project setup - if not domain - if not English
            if (string.IsNullOrEmpty(HttpContext.Session.GetString("language")))
            {
                // The code uses only the project's DefaultLanguage and otherwise falls back to
                // English; the domain is not consulted.
                Project project = ViewData["project"] as Project;
                if (project == null || string.IsNullOrEmpty(project.DefaultLanguage))
                {
                    HttpContext.Session.SetString("language", "English");
                }
                else
                {
                    HttpContext.Session.SetString("language", project.DefaultLanguage);
                }
            }

            return View();
        }

        /// <summary>
        /// Tries the password against each candidate identity user and stops at the first success.
        /// </summary>
        [HttpPost("login")]
        public async Task<IActionResult> LoginPost(LoginModel model, string returnUrl = "/")
        {
            await DetectProjectFromReturnUrl(returnUrl);
            Project project = ViewData["project"] as Project;
            if (ModelState.IsValid)
            {
                // ensure username is email address by attempting to find user by email
                
                var username = model.Email;
                List<IdentityUser> users;
                if (project == null) {
                    // try to find user in domain without specific project
                    users = await db.Users.Where(u => u.UserName == username|| u.UserName.EndsWith("+" + username)).ToListAsync(); // to account for multidomain clients
                }
                else
                {
                    // With a project, a user registered in that project or its parent under a
                    // "+email" user name is preferred. Only if none is found does the exact user
                    // name get tried.
                    var projectUser = await db.ProjectUsers.Include(u => u.User).FirstOrDefaultAsync(u => (u.Project.ProjectId == project.ProjectId || u.Project.ProjectId == project.ParentProjectId) && u.User.UserName.EndsWith("+" + username));
                    if (projectUser == null)
                    {
                        // try to find user in domain without project limitation
                        users = await db.Users.Where(u => u.UserName == username).ToListAsync();
                    }
                    else { 
                        users = new List<IdentityUser>() { projectUser.User };
                    }
                }

                foreach (var user in users)
                {
                    // The sign-in is persistent, and a failed attempt does not count toward
                    // lockout.
                    Microsoft.AspNetCore.Identity.SignInResult result = await signInManager.PasswordSignInAsync(user.UserName, model.Password, true, false);
                    if (result.Succeeded)
                    {
                        var ipAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString();
                        var projectUser = db.ProjectUsers.Include(u => u.Project).FirstOrDefault(u => u.UserId == user.Id);
                        // The stored IP is replaced unless an IP is already set and
                        // IPAddressLockedUntil is set and not yet past. For example, a lock until
                        // tomorrow keeps the old IP, while a lock that ended yesterday lets this
                        // login overwrite it.
                        if (projectUser != null && !(!string.IsNullOrEmpty(projectUser.IPAddress) && projectUser.IPAddressLockedUntil != null && !(projectUser.IPAddressLockedUntil < DateTime.Now)))
                        {
                            projectUser.IPAddress = ipAddress;
                            projectUser.IPAddressLastSetOnLogin = DateTimeOffset.Now;
                            await db.SaveChangesAsync();
                        }
                        return LocalRedirect(returnUrl);
                    }
                }
                ModelState.AddModelError(string.Empty, Strings.Get(project?.ProjectId, "Error_Login", HttpContext.Session.GetString("language")));
            }
            // The explicit path is needed because this action's name, LoginPost, differs from the
            // view's.
            return View("~/Views/User/Login.cshtml", model);
        }

        [HttpGet("logout")]
        public async Task<IActionResult> Logout()
        {
            await signInManager.SignOutAsync();
            return Redirect("/");
        }
        #endregion

        #region password reset
        [HttpGet("forgot-password")]
        public async Task<IActionResult> ForgotPassword(string projectKey = "")
        {
            if (!string.IsNullOrWhiteSpace(projectKey))
            {
                ViewData["Project"] = await projectCache.GetOrCreate(projectKey, db);
            }
                
            return View();
        }

        /// <summary>
        /// Reads email and projectKey straight from the form, finds the identity user, and sends a
        /// reset link. Any failure becomes the same general error.
        /// </summary>
        [HttpPost("forgot-password")]
        public async Task<IActionResult> ForgotPasswordPost()
        {
            string email = Request.Form["email"].FirstOrDefault();
            string projectKey = Request.Form["projectKey"].FirstOrDefault();
            int? projectId = null;
            if (!string.IsNullOrWhiteSpace(projectKey))
            {
                Project project = await projectCache.GetOrCreate(projectKey, db);
                ViewData["Project"] = project;
                projectId = project.ProjectId;
            }
            if (string.IsNullOrWhiteSpace(email))
            {
                ModelState.AddModelError("email", "You must supply an email");
                return View("ForgotPassword");
            }
            email = email.Trim();
            // Upper-invariant matches how Identity normalizes user names by default, so the lookup
            // ignores case.
            var emailUpper = email.ToUpperInvariant();
            try
            {
                var user = await db.Users.FirstOrDefaultAsync(u => u.NormalizedUserName == emailUpper);
                if (user == null && projectId != null)
                {
                    // try to find user by email
                    user = await db.ProjectUsers.Where(pu => pu.User.NormalizedEmail == emailUpper && (pu.Project.ProjectId == projectId.Value || pu.Project.ParentProject.ProjectId == projectId.Value) && !pu.Project.IsArchived).Select(pu => pu.User).FirstOrDefaultAsync();
                }
                if (user != null)
                {
                    Project project = null;
                    if (!string.IsNullOrWhiteSpace(projectKey))
                    {
                        project = await projectCache.GetOrCreate(projectKey, db);
                    }
                    await SendPasswordReset(projectId, user, project);
                }
                else
                {
                    ModelState.AddModelError("General", ContentString.Error_Login);
                }
            }
            catch
            {
                ModelState.AddModelError("General", ContentString.Error_Login);
            }

            if (!ModelState.IsValid)
            {
                return View("ForgotPassword");
            }
            // The project key is carried to the confirmation page so it can show that project's
            // branding.
            return Redirect(string.IsNullOrWhiteSpace(projectKey) ? "/forgot-password-confirmed" : "/forgot-password-confirmed?projectKey=" + projectKey);

        }

        /// <summary>
        /// Ensures the account has a password, creates a reset token, and emails a link that
        /// ResetPassword can read back.
        /// </summary>
        private async Task SendPasswordReset(int? projectId, IdentityUser user, Project project)
        {
            
            // ensure that the user has a password
            if (!await userManager.HasPasswordAsync(user))
            {
                // An account without a password gets a random GUID password that is never sent to
                // anyone. The emailed reset is then the only way to set a known one.
                var tempPassword = Guid.NewGuid().ToString();
                await userManager.AddPasswordAsync(user, tempPassword);
            }

            // send password reset code
            // Get the token
            string code = await userManager.GeneratePasswordResetTokenAsync(user);

            // Encode the token
            code = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(code));

            // Build email
            var domainName = project != null ? project.Domain.FullDomainName : Env.Settings.Domain;
            await emailer.SendResetEmail(new Core.Models.Emails.ResetPasswordModel()
            {
                ProjectId = projectId,
                Project = project,
                EmailAddress = user.Email,
                ResetUrl = $"{domainName}/reset-password?code={code}&key={user.Id}"
            });
        }
        
        [Route("closed-project")]
        public IActionResult ClosedProject()
        {
            return View();
        }


        [HttpGet("forgot-password-confirmed")]
        public async Task<IActionResult> ForgotPasswordConfirmed(string projectKey = "")
        {
            if (!string.IsNullOrWhiteSpace(projectKey))
            {
                ViewData["Project"] = await projectCache.GetOrCreate(projectKey, db);
            }
            return View();
        }

        /// <summary>
        /// Decodes the emailed code into the raw token for the form. An unknown user id adds an
        /// error but still renders the form.
        /// </summary>
        [HttpGet("reset-password")]
        public async Task<IActionResult> ResetPassword(string code, string key)
        {
            IdentityUser user = await userManager.FindByIdAsync(key);

            if (user == null)
            {
                ModelState.AddModelError(string.Empty, ContentString.Error_Reset_Password_Code);
            }

            // decode token
            string resetToken = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(code));

            var model = new ResetPasswordModel { Code = resetToken, Key = key };

            return View(model);
        }

        [HttpPost("reset-password")]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ResetPasswordPost(ResetPasswordModel model)
        {
            if (!ModelState.IsValid)
            {
                return View("ResetPassword", model);
            }

            IdentityUser user = await userManager.FindByIdAsync(model.Key);

            if (user == null)
            {
                ModelState.AddModelError(string.Empty, ContentString.Error_Reset_Password_Code);
                return View("ResetPassword", model);
            }

            // ResetPasswordAsync checks the token against the user, so a token issued for another
            // account or already used fails here with Identity's errors.
            var resetPassResult = await userManager.ResetPasswordAsync(user, model.Code, model.Password);

            if (resetPassResult.Succeeded)
            {
                // After a successful reset the user is signed in persistently with the new
                // password.
                await signInManager.PasswordSignInAsync(user.UserName, model.Password, true, false);

                // update project user details
                var projectUser = await db.ProjectUsers.FirstOrDefaultAsync(u => u.UserId == user.Id);
                if(projectUser != null)
                {
                    // The first ProjectUser of this identity has its SuppliedPassword replaced
                    // with a marker string, so the old supplied value is no longer kept.
                    projectUser.SuppliedPassword = "reset-by-user";
                    await db.SaveChangesAsync();
                }

                return Redirect("/");
            }
            else
            {
                foreach (var error in resetPassResult.Errors)
                {
                    ModelState.AddModelError(string.Empty, error.Description);
                }

                return View("ResetPassword", model);
            }
        }

        [HttpGet("reset-password-confirmed")]
        public IActionResult ResetPasswordConfirmed()
        {
            return View();
        }
        #endregion

        #region ProjectDetection
        /// <summary>
        /// Only a non-root, non-blank return URL is examined. It is URL-decoded first, so
        /// "%2Fstream%2Fabc" becomes "/stream/abc" before matching.
        /// </summary>
        private async Task DetectProjectFromReturnUrl(string returnUrl)
        {
            if (returnUrl != "/" && !String.IsNullOrWhiteSpace(returnUrl))
            {
                var url = HttpUtility.UrlDecode(returnUrl);
                await DetectProject(url);
            }
        }
        /// <summary>
        /// Matches the path against known page prefixes and, when a project is found, stores it in
        /// ViewData["Project"]. Watch paths hold a ProjectUser key, and the project is reached
        /// through that user.
        /// </summary>
        private async Task DetectProject(string path)
        {
            if (TemplateMatchesPath(path, "/watch/{0}"))
            {
                var key = GetKey(path, "/watch/{0}");
                if (string.IsNullOrWhiteSpace(key))
                {
                    return;
                }
                if (await db.ProjectUsers.AnyAsync(u => u.Key == key))
                {
                    // Watch keys belong to ProjectUsers, so the user's project key is fetched
                    // first, and that project is then loaded with the same includes as the other
                    // branch.
                    var projectKey = await db.ProjectUsers.Where(u => u.Key == key).Select(u => u.Project.Key).FirstOrDefaultAsync();
                    Project project = await db.Projects.Include(p => p.Domain)
                    .Include(p => p.ProjectInfoSections)
                    .Include(p => p.OtherLanguages)
                    .Include(p => p.ArtistProfiles)
                    .ThenInclude(p => p.ArtistProfileInfoSections)
                    .FirstOrDefaultAsync(p => p.Key == projectKey);
                    if (project != null) ViewData["Project"] = project;
                }
            }
            else if (TemplateMatchesPath(path, "/stream/{0}") || TemplateMatchesPath(path, "/play/{0}") || TemplateMatchesPath(path, "/moderator/{0}"))
            {
                string key;
                // The stream, moderator and play branches differ only in which prefix is removed
                // before the key is taken.
                if (TemplateMatchesPath(path, "/stream/{0}"))
                {
                    key = GetKey(path, "/stream/{0}");
                }
                else if(TemplateMatchesPath(path, "/moderator/{0}"))
                {
                    key = GetKey(path, "/moderator/{0}");
                }
                else
                {
                    key = GetKey(path, "/play/{0}");
                }
                if(string.IsNullOrWhiteSpace(key))
                {
                    return;
                }
                
                Project project = await db.Projects.Include(p => p.Domain)
                .Include(p => p.ProjectInfoSections)
                .Include(p => p.OtherLanguages)
                .Include(p => p.ArtistProfiles)
                .ThenInclude(p => p.ArtistProfileInfoSections)
                .FirstOrDefaultAsync(p => p.Key == key);
                if(project != null) ViewData["Project"] = project;
            }
            else if (TemplateMatchesPath(path, "/admin/project/{0}"))
            {
                // Takes the text after "/admin/project/" up to the next slash or query string as
                // the id. Text that is not a number, for example "/admin/project/abc", gives none.
                var str = path.Replace(string.Format("/admin/project/{0}", ""), "");
                // Example: "/admin/project/42/edit" gives "42", and "/admin/project/42?tab=1"
                // gives "42".
                if (str.IndexOfAny(new[] { '/', '?' }) > 0)
                {
                    str = str.Substring(0, str.IndexOfAny(new[] { '/', '?' }));
                }
                // parse out the int
                if (int.TryParse(str, out int parsedId))
                {
                    // track the key in project cache so it can be cleared
                    Project project = await db.Projects.FirstOrDefaultAsync(p => p.ProjectId == parsedId);
                    if (project != null)
                    {
                        // The project is fetched again through projectCache so its key is tracked
                        // by the cache.
                        project = await projectCache.GetOrCreate(project.Key, db);
                        if(project != null)
                        {
                            ViewData["Project"] = project;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formatting the template with "" turns "/stream/{0}" into "/stream/". The match is a
        /// case-sensitive prefix test, so "/Stream/..." does not match.
        /// </summary>
        private bool TemplateMatchesPath(string path, string template)
        {
            return path.StartsWith(string.Format(template, ""));
        }
        /// <summary>
        /// Removes the prefix and keeps the first 12 characters. For example,
        /// "/stream/abcdefghijkl?x=1" gives "abcdefghijkl", while a key shorter than 12 characters
        /// gives null and the caller stops.
        /// </summary>
        private string GetKey(string path, string template)
        {
            var key = path.Replace(string.Format(template, ""), "");
            if (key.Length >= 12)
            {
                return key.Substring(0, 12);
            }
            return null;
        }
        #endregion


        /// <summary>
        /// Signs out and reloads the same full URL. On an [Authorize] action, the reloaded request
        /// then has no sign-in and goes through the login challenge.
        /// </summary>
        public async Task<ActionResult> RedirectToLogin()
        {
            await signInManager.SignOutAsync();
            return Redirect(HttpContext.Request.GetEncodedUrl());
        }
    }

}
