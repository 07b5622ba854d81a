/*
 * Registers NHibernate services either in a Windsor container, when the helper finds one among the
 * services, or in the service collection, with the same set in both paths: a singleton session
 * factory, scoped data contexts and scoped sessions. The session factory is built lazily on first
 * resolve. It loads an NHibernate configuration file, applies the Fluent mapping providers and
 * configuration contributors resolved from the container, and then marks the tables and columns of
 * class and collection mappings as quoted before building. Sessions are obtained from the scoped
 * NHibernateDataContext and NHibernateStatelessSession rather than opened directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Castle.Windsor;
using FluentNHibernate;
using FluentNHibernate.Cfg;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Mapping;
using Priravio.Modular.Base;

namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>
/// 动态NHibernate注册扩展类，提供在运行时注册和配置NHibernate服务的方法
/// </summary>
internal static class NHibernateRegistrationExtensions {
    public static void AddNHibernate(this IServiceCollection services, string configFile) {
        // When the helper yields a WindsorContainer, everything is registered there and the method
        // returns, so nothing is added to the service collection; otherwise the branch below
        // registers the same set.
        if (ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(services) is WindsorContainer container) {
            // The singleton lifestyle makes this delegate run once, on first resolve, so mapping
            // providers and contributors are taken from whatever the kernel holds at that moment.
            container.Register(Castle.MicroKernel.Registration.Component.For<ISessionFactory>().UsingFactoryMethod(kernel => {
                var mappingProviders = kernel.ResolveAll<IMappingProvider>();
                var configurators = kernel.ResolveAll<IDataAccessConfigurationContributor>();
                var options = new SessionFactory();
                // The argument is a configuration file path despite the property name; a null
                // value makes CreateConfiguration fall back to a default file.
                options.ConnectionString = configFile;
                options.Registrations = configurators;
                options.MappingProviders = mappingProviders;
                return BuildSessionFactory(options);
            }).LifestyleSingleton(), Castle.MicroKernel.Registration.Component.For<DataAccessBehavior>().LifestyleSingleton(),
                WindsorRegistrationDefaults.LifestyleScoped<IDataContext>(Castle.MicroKernel.Registration.Component.For<IDataContext>().ImplementedBy<DataContext>()),
                WindsorRegistrationDefaults.LifestyleScoped<NHibernateDataContext>(Castle.MicroKernel.Registration.Component.For<NHibernateDataContext>().Forward<INHibernateDataContext>()), WindsorRegistrationDefaults.LifestyleScoped<NHibernateStatelessSession>(Castle.MicroKernel.Registration.Component.For<NHibernateStatelessSession>().Forward<ISessionFactoryShared<IStatelessSession>>()), WindsorRegistrationDefaults.LifestyleScoped<ISession>(Castle.MicroKernel.Registration.Component.For<ISession>().UsingFactoryMethod(kernel => kernel.Resolve<INHibernateDataContext>().GetSession())), WindsorRegistrationDefaults.LifestyleScoped<IStatelessSession>(Castle.MicroKernel.Registration.Component.For<IStatelessSession>().UsingFactoryMethod(kernel => kernel.Resolve<NHibernateStatelessSession>().CreateOrGetSession())));
            return;
        }

        // Same construction as the Windsor branch, using every service registered for each
        // interface.
        services.AddSingleton<ISessionFactory>(provider => {
            var mappingProviders = provider.GetServices<IMappingProvider>();
            var configurators = provider.GetServices<IDataAccessConfigurationContributor>();
            var options = new SessionFactory();
            options.ConnectionString = configFile;
            options.Registrations = configurators;
            options.MappingProviders = mappingProviders;
            return BuildSessionFactory(options);
        });

        services.AddSingleton<DataAccessBehavior>();
        services.AddScoped<IDataContext, DataContext>();
        services.AddScoped<NHibernateDataContext>();
        // Forwarding to the concrete registration keeps both types on one instance within a scope.
        services.AddScoped<INHibernateDataContext>(provider => provider.GetRequiredService<NHibernateDataContext>());
        services.AddScoped<NHibernateStatelessSession>();
        services.AddScoped<ISessionFactoryShared<IStatelessSession>>(provider => provider.GetRequiredService<NHibernateStatelessSession>());
        // Both session types come from the scoped holders above rather than being opened here.
        services.AddScoped<ISession>(provider => provider.GetRequiredService<INHibernateDataContext>().GetSession());
        services.AddScoped<IStatelessSession>(provider => provider.GetRequiredService<NHibernateStatelessSession>().CreateOrGetSession());
    }

    public static ISessionFactory BuildSessionFactory(SessionFactory options) {
        var configuration = CreateConfiguration(options);
        // Quoting has to happen before the factory is built, because the factory takes its SQL
        // names from the mapping metadata at build time.
        QuoteIdentifiers(configuration);
        return BuildSessionFactory(configuration);
    }

    public static void QuoteIdentifiers(Configuration configuration) {
        // BuildMappings completes the mapping metadata so that the loops below work on finished
        // tables and columns.
        configuration.BuildMappings();

        foreach (var i in configuration.ClassMappings) {
            i.Table.IsQuoted = true;
            // Quoted names are emitted with the dialect's quote characters, so they keep their
            // mapped case and may use reserved words.
            QuoteColumns(i.Table.ColumnIterator);
        }

        foreach (var i in configuration.CollectionMappings) {
            i.Table.IsQuoted = true;
            // Both the key columns and the element columns of the collection table are quoted; the
            // overload below returns early when either value is null.
            QuoteColumns(i.Key);
            QuoteColumns(i.Element);
        }
    }

    static void QuoteColumns(IValue value) {
        if (value is null) return;

        // OfType skips formulas, which the column iterator yields alongside real columns.
        QuoteColumns(value.ColumnIterator.OfType<Column>());
    }

    static void QuoteColumns(IEnumerable<Column> columns) {
        foreach (var i in columns) {
            i.IsQuoted = true;
        }
    }

    public static ISessionFactory BuildSessionFactory(Configuration configuration) {
        var a = configuration.BuildSessionFactory();
        return a;
    }

    public static Configuration CreateConfiguration(SessionFactory options) {
        var a = new Configuration();
        var b = AppDomain.CurrentDomain.BaseDirectory;
        // With no path given, a file named MainAppBackend.db.config in the application base
        // directory is read.
        var @as = options.ConnectionString ?? Path.Combine(b, "MainAppBackend.db.config");
        var c = @as;
        a.Configure(c);
        return ConfigureMappings(options, a);
    }

    public static Configuration ConfigureMappings(SessionFactory options, Configuration configuration) {
        // Set before the contributors run, so a contributor can still change it.
        configuration.SetProperty("sql_exception_converter", typeof(Exceptions).AssemblyQualifiedName);

        var b = options.Registrations is not null;
        var a = new MappingConfiguration();
        if (options.MappingProviders is not null) {
            var model = new PersistenceModel();
            foreach (var p in options.MappingProviders) {
                model.Add(p);
            }
            a.UsePersistenceModel(model);
        }
        if (b) {
            // Contributors receive both the raw configuration and the Fluent mapping set, in the
            // order they were resolved.
            foreach (var i in options.Registrations) {
                i.Configure(configuration, a);
            }
        }

        // Applied last, so mappings that contributors add are included along with those from the
        // providers.
        a.Apply(configuration);
        return configuration;
    }
}
