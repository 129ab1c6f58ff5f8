namespace FenveDex.Core.Models;

/// <summary>
/// The live state of a dynamic event that a viewer's page switches on without reloading.
/// </summary>
public class DynamicEvent
{
    public bool IsEndOfEventEnabled { get; set; }
    public string? EndOfEventImage { get; set; }
    public bool IsTechnicalDifficultiesEnabled { get; set; }
    public string? TechnicalDifficultiesImage { get; set; }
    /// <summary>
    /// The open time in round-trip format, empty when the project has no date.
    /// </summary>
    public string OpenTime { get; set; } = "";
    public bool HasCountdown { get; set; }
}
