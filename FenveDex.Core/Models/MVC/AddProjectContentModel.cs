namespace FenveDex.Core.Models.MVC;

/// <summary>
/// One custom string posted as JSON by the project's custom-strings tab.
/// </summary>
public class AddProjectContentModel
{
    public string Name { get; set; } = null!;
    public string Language { get; set; } = null!;
    public string? Content { get; set; }
}
