/*
 * Declares the one client method, EventUpdate, that the server invokes with new event state.
 */
using FenveDex.Core.Models;

namespace FenveDex.Web.Hubs
{
    public interface IDynamicEventHubClient
    {
        Task EventUpdate(DynamicEvent dynamicEvent);
    }
}
