using Castle.MicroKernel.Registration;

namespace VeltaZa.Backend.App.WindsorRegistration;

/// <summary>
/// StartupModule's registration of a service that sends and receives the back end's events: the component as it is given.
/// </summary>
internal static class WindsorRegistrationExtensions
{
    public static ComponentRegistration<T> RegisterForSenderReceiver<T>(ComponentRegistration<T> registration)
        where T : class
        => registration;
}
