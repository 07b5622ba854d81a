#nullable enable
using Microsoft.Extensions.Logging;

namespace Priravio.Exceptions;

/// <summary>
///     An exception that tells the level it is logged at
/// </summary>
internal interface LogLevelException
{
    /// <summary>
    ///     Log level of the exception
    /// </summary>
    LogLevel LogLevel { get; }
}
