/*
 * Holds the values for a project invitation email: optional title, message texts, labels, button
 * text and banner image, plus the invitee's name, email, key, password, link and greeting. Every
 * text is nullable, so a template using this must cope with any of them missing.
 */
namespace FenveDex.Core.Models.Emails;

public class SendInviteModel
{
    public int ProjectId { get; set; }
    public Project Project { get; set; } = null!;
    public string? Title { get; set; }
    public string? BeforeMessage { get; set; }
    public string? AfterMessage { get; set; }
    public string? UsernameLabel { get; set; }
    public string? PasswordLabel { get; set; }
    public string? WatchButton { get; set; }
    public string? BannerImage { get; set; }
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? Key { get; set; }
    public string? Password { get; set; }
    public string? Url { get; set; }
    public string? EmailGreeting { get; set; }
}
