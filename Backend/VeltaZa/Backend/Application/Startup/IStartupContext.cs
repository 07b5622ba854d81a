using System.Threading.Tasks;
using DrasaTec.Backend.Application.Host;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The application's startup initialization, seen from a request.
    /// </summary>
    internal interface IStartupContext
    {
        Task<TaskErrorAuditLog> StartupTask { get; }

        /// <summary>The run of the application the start belongs to (its app instance id).</summary>
        string GetIdentity();
    }
}
