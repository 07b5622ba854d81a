using System;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    internal class WindsorServiceProviderFactory : IServiceProviderFactory<IServiceCollection>
    {
        public IServiceCollection CreateBuilder(IServiceCollection services)
        {
            return services;
        }

        public IServiceProvider CreateServiceProvider(IServiceCollection services)
        {
            IWindsorContainer container = services.GetSingletonServiceOrNull<IWindsorContainer>();
            if (container == null)
            {
                container = new WindsorContainer();
                services.AddSingleton<IWindsorContainer>(container);
            }
            return WindsorRegistrationHelper
                    .CreateServiceProvider(container, services);
        }
    }
}
