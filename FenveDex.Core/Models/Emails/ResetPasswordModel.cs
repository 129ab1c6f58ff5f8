/*
 * Carries the address and reset link for a password-reset email, optionally tied to a project.
 */
namespace FenveDex.Core.Models.Emails;

public class ResetPasswordModel
{
    public int? ProjectId { get; set; }
    public Project? Project { get; set; }
    public string EmailAddress { get; set; } = null!;
    public string ResetUrl { get; set; } = null!;
}
