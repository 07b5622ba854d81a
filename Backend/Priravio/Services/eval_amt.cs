/*
 * Registers an NHibernate session factory and scoped session services. They go into a Windsor
 * container when one is registered in the service collection, and into the Microsoft DI collection
 * otherwise. On both paths the factory is built on first resolve. Mapping providers and eval_amu
 * extensions are collected and loaded, with the config file, into an eval_ams settings object.
 * NHibernate is configured from the database config file, and mappings are applied after the
 * extensions have run.
 */
using Castle.Windsor;
using FluentNHibernate;
using FluentNHibernate.Cfg.Db;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Engine;
using System;
using System.Collections.Generic;
using System.IO;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.Windsor.MsDependencyInjection;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Conventions;

namespace Priravio.Services
{
    internal static class SessionFactoryRegistration
    {
        public static void AddSessionFactory(this IServiceCollection services, string configFile)
        {
            // A null result means no Windsor container is present, so registration falls through
            // to the service collection below.
            var windsorContainer = (WindsorContainer)services.GetSingletonServiceOrNull<IWindsorContainer>();
            if (windsorContainer != null)
            {
                // The session factory is a singleton, while ISession and IStatelessSession are
                // resolved through the eval_amd and eval_amh services registered beside it.
                windsorContainer.Register(Component.For<ISessionFactory>().UsingFactoryMethod(kernel => CreateSessionFactory(kernel, configFile)).LifestyleSingleton(),
                    Component.For<eval_amc>().Forward<eval_amd>().eval_a(),
                    Component.For<eval_amh>().Forward<eval_ama>().eval_a(),
                    Component.For<ISession>().UsingFactoryMethod(kernel => ((eval_aes<ISession>)kernel.Resolve<eval_amd>()).e0()).eval_a(),
                    Component.For<IStatelessSession>().UsingFactoryMethod(kernel => kernel.Resolve<eval_amh>().eval_d()).eval_a()
                );
                
                // Returning here keeps the service collection from receiving a second set of the
                // same registrations.
                return;
            }

            // eval_amd and eval_ama resolve to the same scoped eval_amc and eval_amh instances,
            // not new ones, so a scope's sessions share one owner.
            services.AddSingleton<ISessionFactory>(provider => CreateSessionFactory(provider, configFile));
            services.AddScoped<eval_amc>();
            services.AddScoped<eval_amd>(provider => provider.GetRequiredService<eval_amc>());
            services.AddScoped<eval_amh>();
            services.AddScoped<eval_ama>(provider => provider.GetRequiredService<eval_amh>());
            services.AddScoped<ISession>(provider => ((eval_aes<ISession>)provider.GetRequiredService<eval_amd>()).e0());
            services.AddScoped<IStatelessSession>(provider => provider.GetRequiredService<eval_amh>().e0());
        }
        
        
        /// <summary>
        /// Windsor counterpart of the overload below; both load the settings in the same order:
        /// config file, extensions, mapping providers.
        /// </summary>
        private static ISessionFactory CreateSessionFactory(IKernel kernel, string configFile)
        {
            IEnumerable<IMappingProvider> mappingProviders = kernel.ResolveAll<IMappingProvider>();
            IEnumerable<eval_amu> extensions = kernel.ResolveAll<eval_amu>();
            var settings = new eval_ams();
            settings.eval_d(configFile);
            settings.eval_d(extensions);
            settings.eval_d(mappingProviders);
            
            return BuildSessionFactory(settings);
        }
        
        
        private static ISessionFactory CreateSessionFactory(IServiceProvider provider, string configFile)
        {
            IEnumerable<IMappingProvider> mappingProviders = provider.GetServices<IMappingProvider>();
            IEnumerable<eval_amu> extensions = provider.GetServices<eval_amu>();
            var settings = new eval_ams();
            settings.eval_d(configFile);
            settings.eval_d(extensions);
            settings.eval_d(mappingProviders);
            
            return BuildSessionFactory(settings);
        }
        
        
        public static ISessionFactory BuildSessionFactory(eval_ams settings)
        {
            return CreateConfiguration(settings).BuildSessionFactory();
        }
        
        
        private static Configuration CreateConfiguration(eval_ams settings)
        {
            var configuration = new Configuration();
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // With no path in the settings, MainAppBackend.db.config in the application base
            // directory is used.
            var dbConfigPath = settings.eval_f() ?? Path.Combine(baseDir, "MainAppBackend.db.config");
            configuration.Configure(dbConfigPath);
            
            return ApplyMappings(settings, configuration);
        }
        
        
        private static Configuration ApplyMappings(eval_ams settings, Configuration configuration)
        {
            var mappingConfiguration = new MappingConfiguration();

            var extensions = settings.eval_e();
            if (extensions != null)
                eval_aeo.eval_a(extensions, extension => extension.eval_a2(configuration, mappingConfiguration), NullLogger<eval_amu>.Instance).GetAwaiter().GetResult();

            settings.eval_d();
            // Mappings are merged last, onto the configuration already loaded from the config
            // file.
            mappingConfiguration.Apply(configuration);
            
            return configuration;
        }
    }
}
