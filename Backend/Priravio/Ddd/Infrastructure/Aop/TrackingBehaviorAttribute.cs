using System;

namespace Priravio.Ddd.Infrastructure.Aop;

/// <summary>
/// Marks an API action whose calls are tracked (who called it, when, how it ended).
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
internal class TrackingBehaviorAttribute : Attribute
{
}
