/*
 * Serves three static pages through attribute routes: the site root, the legal notice and the
 * privacy page, each rendering the view named after its action.
 */
using Microsoft.AspNetCore.Mvc;

namespace FenveDex.Web.Controllers
{
    public class HomeController : Controller
    {
        [Route("")]
        public IActionResult Index()
        {
            return View();
        }

        [Route("legal-notice")]
        public IActionResult LegalNotice()
        {
            return View();
        }

        [Route("privacy")]
        public IActionResult Privacy()
        {
            return View();
        }
    }
}
