/*
 * Pairs a service type with its implementation type and a deferred component descriptor, all
 * exposed as get-only virtual properties.
 */
namespace Priravio.Base;

internal class ServiceTypeRegistration : IServiceTypeRegistration
{
    public virtual Deferred<ComponentDescriptor> Descriptor { get; }

    public virtual Type ImplementationType { get; }

    public virtual Type ServiceType { get; }
}
