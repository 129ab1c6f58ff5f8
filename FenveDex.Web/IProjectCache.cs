using FenveDex.Core;
using FenveDex.Core.Models;

namespace FenveDex.Web
{
    /// <summary>
    /// Projects by key, kept until Reset is called for that key.
    /// </summary>
    public interface IProjectCache
    {
        Task<Project> GetOrCreate(string key, Db db);

        Task<DynamicEvent> GetOrCreateDynamicEvent(string key, Db db);

        void Reset(string key);
    }
}
