/*
 * Form values for adding a user to a project; the password and greeting may be left empty.
 */
namespace FenveDex.Core.Models.MVC;

public class UserAddModel
{
    public int ProjectId { get; set; }
    public string FullName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string? Password { get; set; }
    public string? EmailGreeting { get; set; }
}
