using System;

namespace Priravio.Ddd.Infrastructure.Aop;

/// <summary>
/// Marks an API action whose calls are not tracked.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
internal class DisableTrackingAttribute : Attribute
{
}
