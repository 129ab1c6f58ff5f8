namespace FenveDex.Core.Reports;

/// <summary>
/// Counts for one project's report. Each percentage is a share of the unique viewers, 0 when
/// there are none.
/// </summary>
public class ProjectMetric
{
    public int Views { get; set; }
    public int UniqueViews { get; set; }
    public int NicknameRegistrations { get; set; }
    public int AskedAQuestion { get; set; }
    public int TotalQuestions { get; set; }
    public Dictionary<DateTime, int> QuestionTimeLine { get; set; } = new();

    public double NicknameRegistrationsPercentage => Percentage(NicknameRegistrations);
    public double AskedAQuestionPercentage => Percentage(AskedAQuestion);
    public double TotalQuestionsPercentage => Percentage(TotalQuestions);

    private double Percentage(int count)
    {
        return UniqueViews == 0 ? 0 : Math.Round(count * 100.0 / UniqueViews, 1);
    }
}
