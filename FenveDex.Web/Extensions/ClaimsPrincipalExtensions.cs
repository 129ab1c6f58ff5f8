using System.Security.Claims;

namespace FenveDex.Web
{
    public static class ClaimsPrincipalExtensions
    {
        /// <summary>
        /// The signed-in user's id, null when nobody is signed in.
        /// </summary>
        public static string? Id(this ClaimsPrincipal user)
        {
            return user.FindFirstValue(ClaimTypes.NameIdentifier);
        }
    }
}
