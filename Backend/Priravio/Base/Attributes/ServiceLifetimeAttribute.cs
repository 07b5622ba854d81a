/*
 * Attribute carrying an optional DI service lifetime plus two flags. The parameterless constructor
 * leaves the lifetime null, so unspecified differs from Singleton.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Base.Attributes;

internal class ServiceLifetimeAttribute : Attribute
{
    public ServiceLifetimeAttribute()
    {
    }

    public ServiceLifetimeAttribute(ServiceLifetime serviceLifetime)
    {
        ServiceLifetime = serviceLifetime;
    }

    public virtual ServiceLifetime? ServiceLifetime { get; set; }

    public virtual bool Service { get; set; }

    public virtual bool Self { get; set; }
}
