/*
 * Gathers what a watch page needs for one project and viewer: the project, the viewer's
 * project-user record, and the replies to that viewer's questions. One of three async load methods
 * fills these in, and read-only properties turn the project's settings into a stream link, grid
 * classes and inline background styles. The properties read Project directly, and WatchUrl may
 * also read User, so a load method must have set them first. LoadFromWatch leaves Project null
 * when no user matches, and the two shared-stream loaders return without setting anything when the
 * project key is unknown.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using FenveDex.Core;
using FenveDex.Core.Extensions;


namespace FenveDex.Web
{
    public class WatchModel
    {
        public Project Project { get; set; }
        public ProjectUser User { get; set; }
        public string IPAddress { get; set; }
        public string EventBriteKey { get; set; }
        public List<Question> Chat { get; set; } = new List<Question>();
        /// <summary>
        /// Starts empty so a page can list replies even when no load found any.
        /// </summary>
        public List<Question> Replies { get; set; } = new List<Question>();

        public bool HasTALRERIOContent
        {
            get
            {
                // Non-TALRERIO projects never report content; otherwise one non-blank text field,
                // or one artist profile or info section, is enough.
                if(!Project.IsTALRERIOProject)
                {
                    return false;
                }
                return (!String.IsNullOrWhiteSpace(Project.Title)
                    || !String.IsNullOrWhiteSpace(Project.TALRERIOSubTitle)
                    || !String.IsNullOrWhiteSpace(Project.TALRERIODescription)
                    || !String.IsNullOrWhiteSpace(Project.TALRERIOHashTags)
                    || Project.ArtistProfiles.Count > 0
                    || Project.ProjectInfoSections.Count() > 0);
            }
        }

        public string WatchUrl
        {
            get
            {
                // Individual streams use the viewer's own link, so User must be loaded; other stream
                // types share the project's anonymous link.
                string url = (Project.StreamType == StreamType.UserAccountsWithIndividualStreams) ? User.WatchUrl : Project.AnonymousStreamUrl;

                // The link is tokenized only for WowzaSecureToken projects with a secure-token secret set;
                // otherwise it is returned unchanged.
                if (Project.DRMType == DRMType.WowzaSecureToken
                    && !string.IsNullOrEmpty(Project.WowzaSecureTokenSecret)
                    && !string.IsNullOrEmpty(Project.WowzaSecureTokenSecret))
                {
                    return url.GenerateUrlToken(this.Project);
                }

                return url;
            }
        }

        public bool YouboraDisabled
        {
            get
            {
                // True outside the live environment or when the project turns Youbora logging off;
                // logging is on only when the environment is live and the type is not Disabled.
                return !Env.Settings.IsLive
                    || Project.YouboraLoggingType == YouboraLoggingType.Disabled;
            }
        }

        public string RootCSSClass
        {
            get
            {
                // Chat adds has-chat, then at most one state class, with countdown taking
                // precedence over end-of-event and end-of-event over technical difficulties. For
                // example, chat on with both countdown and end-of-event set gives "watch has-chat
                // has-countdown", and no chat with no state gives "watch " with a trailing space.
                return "watch " + ((Project.ChatSetting != ChatSetting.None) ? "has-chat " : "")
                    + (Project.HasCountdown ? "has-countdown"
                    : Project.IsEndOfEventEnabled ? "end-of-event"
                    : Project.IsTechnicalDifficultiesEnabled ? "technical-difficulties"
                    : "");
            }
        }

        public string LayoutStream
        {
            get
            {
                if(Project.ChatSetting == ChatSetting.None)
                {
                    return "";
                }

                // The stream widths pair with LayoutQuestions on a twelve-column grid, 6 + 6 for
                // SideBySide and 9 + 3 for SideBySide75; other layouts give the stream no class.
                switch (Project.Layout)
                {
                    case Layout.SideBySide: // 50% stream
                        return "col-lg-6";

                    case Layout.SideBySide75:  // 75% stream
                        return "col-lg-9";
                    default:
                        return "";
                }
            }
        }

        public string LayoutQuestionsText
        {
            get
            {
                // The text, form and list classes all switch on QuestionText. When it is set, the
                // text takes 4 columns, the form takes the other 8, and the list is offset by 4 so
                // it lines up under the form; when it is empty, all three are blank.
                if (String.IsNullOrEmpty(Project.QuestionText))
                {
                    return "";

                } else
                {
                    return "col-md-4";

                }
            }
        }

        public string LayoutQuestionsForm
        {
            get
            {
                if (String.IsNullOrEmpty(Project.QuestionText))
                {
                    return "";

                }
                else
                {
                    return "col-md-8";

                }
            }
        }

        public string LayoutQuestionsList
        {
            get
            {
                if (String.IsNullOrEmpty(Project.QuestionText))
                {
                    return "";

                }
                else
                {
                    return "offset-md-4 col-md-8";

                }
            }
        }

        public string LayoutQuestions
        {
            get
            {
                // Unlike LayoutStream, this ignores ChatSetting, and any layout other than the two
                // side-by-side ones gives the questions a full-width col-12.
                switch (Project.Layout)
                {
                    case Layout.SideBySide: // 50% stream
                        return "col-lg-6";

                    case Layout.SideBySide75:  // 75% stream
                        return "col-lg-3";
                    default:
                        return "col-12";

                }
            }
        }

        

        public string CountDownBackgroundStyle
        {
            get
            {
                // Countdown art is used only while a countdown is on; the image value is placed
                // verbatim inside url('...'), and null is returned when there is nothing to show.
                if(Project.HasCountdown && !String.IsNullOrWhiteSpace(Project.CountdownBackground))
                {
                    return "background-image:url('" + Project.CountdownBackground
                        + "');"
                        + "background-position: center; background-repeat: no-repeat; background-size: cover;";
                }

                return null;
            }
        }

        public string EndOfEventBackgroundStyle
        {
            get
            {
                // Unlike the countdown style, these rules carry !important and depend only on the
                // image being set, not on the end-of-event state being enabled.
                if (!String.IsNullOrWhiteSpace(Project.EndOfEventImage))
                {
                    return "background-image:url('" + Project.EndOfEventImage
                        + "') !important;"
                        + "background-position: center !important; background-repeat: no-repeat !important; background-size: cover !important;";
                }

                return null;
            }
        }

        public string TechnicalDifficultiesBackgroundStyle
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(Project.TechnicalDifficultiesImage))
                {
                    return "background-image:url('" + Project.TechnicalDifficultiesImage
                        + "') !important;"
                        + "background-position: center !important; background-repeat: no-repeat !important; background-size: cover !important;";
                }

                return null;
            }
        }

        public string AnotherDeviceBackgroundStyle
        {
            get
            {
                // Project.AnotherDeviceBackgroundStyle holds the image reference itself, which is
                // wrapped the same way as the countdown image, without !important.
                if (!String.IsNullOrWhiteSpace(Project.AnotherDeviceBackgroundStyle))
                {
                    return "background-image:url('" + Project.AnotherDeviceBackgroundStyle
                        + "');"
                        + "background-position: center; background-repeat: no-repeat; background-size: cover;";
                }

                return null;
            }
        }

        public async Task LoadFromWatch(Db db, string userKey)
        {
            // Finds the viewer by key, together with their questions and their project's domain
            // and other languages; Include is repeated for Project because each ThenInclude hangs
            // off its own Include.
            var user = await db.ProjectUsers
                .Include(u => u.Questions)
                .Include(u => u.Project)
                .ThenInclude(u => u.Domain)
                .Include(u => u.Project)
                .ThenInclude(u => u.OtherLanguages)
                .FirstOrDefaultAsync(u => u.Key == userKey);
            User = user;

            //need threads for all the users questions, questions won't have threads because they are the first of threads
            if (user != null)
            {
                // These ids are the viewer's top-level questions, and replies are the questions
                // whose ResponseToId points at one of them. The Count check skips the second query
                // when the viewer has asked nothing, which leaves Replies empty.
                var questionIds = User.Questions.Select(q => q.QuestionId);
                if (questionIds.Count() > 0)
                {
                    
                    Replies = await db.Questions
                        .Include(q => q.User)
                        .Where(q => questionIds.Contains(q.ResponseToId.Value))
                        .ToListAsync();
                }
            }
            
            // Project comes from the viewer, so an unknown key leaves both User and Project null.
            Project = User?.Project;
        }

        public async Task LoadFromUserSharedStream(Db db, string projectKey, string userId)
        {
            // The project is fetched by key synchronously, together with the info sections and
            // artist profiles that HasTALRERIOContent inspects.
            var project = db.Projects
                .Include(u => u.Domain)
                .Include(u => u.ProjectInfoSections)
                .Include(u => u.OtherLanguages)
                .Include(u => u.ArtistProfiles)
                .ThenInclude(u => u.ArtistProfileInfoSections)
                .FirstOrDefault(p => p.Key == projectKey);

            if (project == null)
            {
                return;
            }

            Project = project;
            // Viewer records belong to the root project: for project 12 with ParentProjectId 5,
            // the viewer is looked up under project 5, and a project without a parent uses its own
            // id.
            int rootProjectId = project.ParentProjectId.HasValue ? project.ParentProjectId.Value : project.ProjectId;
            // User stays null when the account has no record under the root project, but Project
            // has already been set.
            var user = await db.ProjectUsers.Include(u => u.Questions).FirstOrDefaultAsync(u => u.User.Id == userId && u.Project.ProjectId == rootProjectId);
            User = user;

            //need threads for all the users questions, questions won't have threads because they are the first of threads

            if (user != null)
            {
                // Only questions asked in this project are kept, so in the example above only
                // project-12 questions and their replies are shown.
                var questionIds = User.Questions.Where(p => p.ProjectId == project.ProjectId).Select(q => q.QuestionId);
                if (questionIds.Count() > 0)
                {
                    
                    Replies = await db.Questions
                        .Include(q => q.User)
                        .Where(q => questionIds.Contains(q.ResponseToId.Value))
                        .ToListAsync();
                }
            }
        }

        public async Task AdminLoadFromUserSharedStream(Db db, string projectKey, string IPAddress)
        {
            var project = db.Projects
               .Include(u => u.Domain)
               .Include(u => u.ProjectInfoSections)
               .Include(u => u.ArtistProfiles)
               .ThenInclude(u => u.ArtistProfileInfoSections)
               .FirstOrDefault(p => p.Key == projectKey);

            if (project == null)
            {
                return;
            }

            int rootProjectId = project.ParentProjectId.HasValue ? project.ParentProjectId.Value : project.ProjectId;

            // Nothing filters by account here: the first project-user of the root project is
            // taken, and its questions and their replies are what the page shows.
            var user = await db.ProjectUsers.Include(u => u.Questions).FirstOrDefaultAsync(u => u.Project.ProjectId == rootProjectId);
            User = user;

            //need threads for all the users questions, questions won't have threads because they are the first of threads

            if (user != null)
            {
                var questionIds = User.Questions.Where(p => p.ProjectId == project.ProjectId).Select(q => q.QuestionId);
                if (questionIds.Count() > 0)
                {
                    Replies = await db.Questions
                        .Include(q => q.User)
                        .Where(q => questionIds.Contains(q.ResponseToId.Value))
                        .ToListAsync();
                }
            }
            // Project is assigned only after the replies are loaded, whereas
            // LoadFromUserSharedStream assigns it before looking up the viewer.
            Project = project;
        }
    }
}
