namespace Priravio.ServiceConvention;

/// <summary>
/// How an app service is offered.
/// </summary>
internal enum ServiceAbilityKey
{
    /// <summary>Over HTTP, by the service convention, with its first interface as its contract.</summary>
    HttpApiWithFirstInterface = 1,
}
