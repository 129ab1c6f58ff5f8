/*
 * Two authorized test endpoints: one awaits the Eventbrite attendee update, the other queues a
 * Hangfire console job; both reply "Done".
 */
using System.Linq.Expressions;
using Hangfire;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FenveDex.Core;
using FenveDex.Core.Services;

namespace FenveDex.Web.Controllers;

public class zTestController : Controller
{
    private ILogger<HomeController> _logger;
    private Db db;
	private EventBriteService eventBriteService;


    public zTestController(Db db,EventBriteService eventBriteService, ILogger<HomeController> logger)
    {
        _logger = logger;
        this.db = db;
			this.eventBriteService = eventBriteService;
		}
    [Route("_test/eb")]
	[Authorize]
    public async Task<IActionResult> TestEB()
    {
			// Awaited, so "Done" appears only after the update finishes; an exception skips it.
			await eventBriteService.UpdateAttendees();
        return Content("Done");
    }
	
	[Route("_test/hf")]
	[Authorize]
	public IActionResult TestHF()
	{
		
		// Enqueue only stores the job, so "Done" does not mean it has run yet.
		BackgroundJob.Enqueue(() => Console.WriteLine("Hangfire Test Ran"));
		return Content("Done");
	}
}
