/*
 * Holds the title and message shown in a test email.
 */
namespace FenveDex.Core.Models.Emails;

public class TestEmailModel
{
    public string Title { get; set; } = null!;
    public string Message { get; set; } = null!;
}
