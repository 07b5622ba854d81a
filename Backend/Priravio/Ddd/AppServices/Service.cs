using System;
using Priravio.ErrorHandling;

namespace Priravio.Ddd.AppServices;

/// <summary>
/// An app service (a controller at <c>api/app/...</c> by the service convention) whose errors are business errors:
/// <see cref="Error(string)"/> makes the exception to throw, logged as a warning.
/// </summary>
internal abstract class Service : ApplicationServiceBase
{
    protected Service(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    protected BusinessException Error(string message)
    {
        return CreateBusinessException(message);
    }

    protected BusinessException Error(string message, Exception innerException)
    {
        return CreateBusinessException(message, innerException);
    }
}
