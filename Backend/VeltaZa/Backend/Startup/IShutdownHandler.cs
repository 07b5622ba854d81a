using System.Threading.Tasks;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Stops the back end's work before the host stops.
/// </summary>
public interface IShutdownHandler
{
    /// <summary>
    /// Stops the background work and waits (a bounded time) for it to end; true when all of it ended in time.
    /// </summary>
    Task<bool> GracefulShutdownAsync();
}
