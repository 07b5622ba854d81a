/*
 * Adds a fluent helper that gives a Castle Windsor registration the Microsoft-DI-scoped custom
 * lifestyle.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor.MsDependencyInjection;

internal static class ComponentRegistrationExtensions
{
    public static ComponentRegistration<T> LifestyleMsScoped<T>(this ComponentRegistration<T> reg) where T : class
    {
        return reg.LifeStyle.Custom<MsScopedLifestyleManager>();
    }
}
