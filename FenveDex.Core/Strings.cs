using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using FenveDex.Core.Localization;
using System.Diagnostics.CodeAnalysis;

namespace FenveDex.Core
{
    /// <summary>
    /// This class allows strings to be localized on the watch site.
    /// </summary>
    public class Strings
    {

        /// <summary>
        /// Process-wide cache shared by all requests; null means it has not been loaded yet.
        /// </summary>
        private static List<ProjectContent>? projectContents;

        public static List<ProjectContent> ProjectContents
        {
            get
            {
                // Loads every row once, so later database edits are seen only after Reset. Two
                // threads arriving together may both load.
                if (projectContents == null)
                {
                    // download the contents from the db
                    var cs = Env.Config.GetConnectionString("zenvevik-fenvedex")!;

                    var options = new DbContextOptionsBuilder<Db>().UseMySql(cs, ServerVersion.AutoDetect(cs)).Options;

                    // Short-lived context used only for this load and disposed after it.
                    using var db = new Db(options);

                    projectContents = db.ProjectContents.ToList();
                }

                return projectContents;
            }

        }

        /// <summary>
        /// Gets a string for a project.  If the string doesn't exist for the project it gets the default value 
        /// for the string from this class.  The download of the string from the db is done asynchronously so the 
        /// string can be over-ridden.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string Get(int? projectId, string name, string? language = "English")
        {
            // An empty or whitespace language, not only a null one, falls back to English.
            if (String.IsNullOrWhiteSpace(language))
            {
                language = "English";
            }
            // Scans the whole cached list twice; an entry needs project, name and language all
            // matching.
            if (projectId.HasValue && ProjectContents.Any(p => p.ProjectId == projectId && p.Name == name && p.Language == language))
            {
                // If several rows match, the first in list order wins.
                return ProjectContents.Where(p => p.ProjectId == projectId && p.Name == name && p.Language == language).Select(p => p.Content).First();
            }
            else
            {
                // Falls back to the built-in resource for the current UI culture; an unknown name
                // gives null despite the return type.
                return ContentString.ResourceManager.GetString(name)!;
            }
        }

        ///<inheritdoc cref="Get(int?, string, string?)"/>
        public static string Get(Project? project, string name, string? language = "English")
        {
            if (String.IsNullOrWhiteSpace(language))
            {
                language = "English";
            }
            // A null project skips the database rows and uses the built-in text directly.
            if (project != null) {
                return Get(project.ProjectId, name, language);
            } else
            {
                return ContentString.ResourceManager.GetString(name)!;
            }
        }


        /// <summary>
        /// Resets the project contents to null.  This makes them get downloaded next time they are needed.
        /// </summary>
        public static void Reset()
        {
            // Next access to ProjectContents reloads from the database.
            projectContents = null;
        }


    }
}
