using System.Net;

namespace FenveDex.Core.Helpers;

public static class HashTagMaker
{
    /// <summary>
    /// Turns hashtag text such as "live, #music stage" into HTML-encoded "#live #music #stage".
    /// </summary>
    public static string GetTags(string? hashTags)
    {
        if (string.IsNullOrWhiteSpace(hashTags))
        {
            return "";
        }
        var tags = hashTags.Split(new[] { ' ', ',', ';', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(t => t.TrimStart('#'))
            .Where(t => t.Length > 0)
            .Select(t => WebUtility.HtmlEncode("#" + t));
        return string.Join(" ", tags);
    }
}
