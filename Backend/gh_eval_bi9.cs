/*
 * Registers a DbContext whose options are built on demand. A connection string is taken from
 * configuration by name and handed, with the provider and builder, to the caller's delegate.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

internal static class DbContextServiceCollectionExtensions
{
    public static IServiceCollection AddDbContextWithConnectionString<TContext>(this IServiceCollection services, Action<IServiceProvider, string, DbContextOptionsBuilder> configure, string connectionStringName = "Default") 
        where TContext : DbContext
    {
        IServiceCollection serviceCollection = services;
        // Runs whenever options are built for a scope, not at registration, so IConfiguration must
        // be registered by then or GetRequiredService throws.
        Action<IServiceProvider, DbContextOptionsBuilder> action = delegate(IServiceProvider serviceProvider, DbContextOptionsBuilder optionsBuilder)
        {
            string connectionString = gh_eval_biq.eval_a(serviceProvider.GetRequiredService<IConfiguration>(), connectionStringName);
            configure(serviceProvider, connectionString, optionsBuilder);
        };
        // The context and its options are both created once per scope.
        ServiceLifetime contextLifetime = ServiceLifetime.Scoped;
        ServiceLifetime optionsLifetime = ServiceLifetime.Scoped;
        EntityFrameworkServiceCollectionExtensions.AddDbContext<TContext>(serviceCollection, action, contextLifetime, optionsLifetime);
        return services;
    }
}
