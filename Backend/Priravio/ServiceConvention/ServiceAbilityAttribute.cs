namespace Priravio.ServiceConvention;

/// <summary>
/// Says how an app service is offered (<see cref="ServiceAbilityKey"/>).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class ServiceAbilityAttribute : Attribute
{
    public ServiceAbilityAttribute(ServiceAbilityKey key)
    {
        Key = key;
    }

    public ServiceAbilityKey Key { get; }
}
