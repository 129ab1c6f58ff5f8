/*
 * Settings for FastlyTokenGenerator; a zero EndTime makes it throw, and a zero StartTime omits st.
 */
namespace FenveDex.Core.Tokenization;

public class FastlyTokenConfig
{
    public string? StreamUrl { get; set; }
    public string? Key { get; set; }
    public string? IPField { get; set; }
    public string? StreamId { get; set; }
    public long StartTime { get; set; }
    public long EndTime { get; set; }
}
