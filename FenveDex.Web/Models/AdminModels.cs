/*
 * Form and view models for admin pages: adding an admin account, adding a font, showing counts
 * before clearing a project's data, and the XML generator page. Validation attributes mark the
 * required fields, and the admin email must also look like an address.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;

namespace FenveDex.Web.Models
{
    public class AddAdminModel
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; } = null!;
        [Required]
        public string Password { get; set; } = null!;
    }

    public class AddFontModel
    {
        [Required]
        public string Name { get; set; } = null!;
        public string? Url { get; set; }
        [Required]
        public string Size { get; set; } = null!;
    }

    public class ClearDataModel
    {
        public Project Project { get; set; } = null!;
        public int Messages { get; set; }
        public int TemporaryUsers { get; set; }
        public int Views { get; set; }
    }

    public class XmlGeneratorModel
    {
        public Project Project { get; set; }
        public List<string> XmlDocs { get; set; } = new List<string>();

        public XmlGeneratorModel(int projectId, Db db, Settings settings, string? previewConnectionString)
        {
            // First throws InvalidOperationException when no project has the id; the project's
            // Users are loaded eagerly with it.
            Project = db.Projects.Include(p => p.Users).First(p => p.ProjectId == projectId);
        }
    }
}
