/*
 * Marks a logger provider as its own kind without adding any members to ILoggerProvider.
 */
using Microsoft.Extensions.Logging;

namespace Priravio.Logging
{
    public interface IInitLoggerProvider : ILoggerProvider
    {
    }
}
