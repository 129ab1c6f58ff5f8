using Microsoft.Extensions.Configuration;

namespace FenveDex.Core
{
    /// <summary>
    /// Global access static class for wrapping appsettings.json
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// Global appsettings.json
        /// </summary>
        public static IConfiguration Config { get; set; } = null!;


        /// <summary>
        /// Null until startup assigns it; any access before then throws a null reference.
        /// </summary>
        public static Settings Settings { get; set; } = null!;

    }
}
