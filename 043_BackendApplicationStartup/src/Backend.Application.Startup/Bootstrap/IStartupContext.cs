using System.Threading.Tasks;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The application's startup initialization, seen from a request.
    /// </summary>
    internal interface IStartupContext
    {
        Task<gh_eval_go> StartupTask { get; }

        /// <summary>The run of the application the start belongs to (its app instance id).</summary>
        string GetIdentity();
    }
}
