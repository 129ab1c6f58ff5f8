/*
 * Adds an extension that returns the first entry of a StringValues, or null when it holds no
 * entries.
 */
using Microsoft.Extensions.Primitives;

namespace FenveDex.Web.Extensions
{
    public static class StringValuesExtension
    {
        public static string? FirstOrNull(this StringValues values)
        {
            return values.Count > 0 ? values[0] : null;
        }
    }
}
