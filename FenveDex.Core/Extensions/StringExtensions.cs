/*
 * Turns a stream URL into a signed URL that expires twelve hours from now, passing the project's
 * stream id and secret to a token generator.
 */
using FenveDex.Core.Tokenization;

namespace FenveDex.Core.Extensions;
public static class StringExtensions
{
    public static string GenerateUrlToken(this string url, Project project)
    {
        var config = new FastlyTokenConfig();
        config.EndTime = DateTimeOffset.Now.AddHours(12).ToUnixTimeSeconds();
        config.StreamId = project.FastlyStreamId;
        config.Key = project.WowzaSecureTokenSecret;
        config.StreamUrl = url;

        var tokenGenerator = new FastlyTokenGenerator(config);  
       

        return tokenGenerator.GetUrl();
    }
}
