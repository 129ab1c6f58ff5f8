/*
 * A plain settable record pairing a key and text value with a tick count.
 */
namespace FenveDex.Core;

public class TimezoneTextInfo
{
    public string Key { get; set; } = null!;
    public string Value { get; set; } = null!;
    public long Ticks { get; set; }
}
