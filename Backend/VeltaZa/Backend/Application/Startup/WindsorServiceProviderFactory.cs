/*
 * Lets the host build its service provider on a Windsor container, reusing one already registered
 * in the service collection if there is one. The host calls CreateBuilder first, which stores the
 * collection that CreateServiceProvider later hands to Windsor.
 */
using System;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    internal class WindsorServiceProviderFactory : IServiceProviderFactory<IWindsorContainer>
    {
        private IServiceCollection _services;

        public IWindsorContainer CreateBuilder(IServiceCollection services)
        {
            _services = services;
            IWindsorContainer container = services.GetSingletonServiceOrNull<IWindsorContainer>();
            // With no registered container, a new one is created and added, so the collection
            // holds the same container that is returned.
            if (container == null)
            {
                container = new WindsorContainer();
                services.AddSingleton<IWindsorContainer>(container);
            }
            return container;
        }

        public IServiceProvider CreateServiceProvider(IWindsorContainer container)
        {
            return WindsorRegistrationHelper
                    .CreateServiceProvider(container, _services);
        }
    }
}
