using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using System;


namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>Provides access to Priravio services for NHibernate.</summary>
static class PriravioNHibernateExtensions
{
	/// <summary>Retrieves an instance of <see cref="ISession" /> from <paramref name="provider" />.</summary>
	public static ISession GetNHibernateSession(this IServiceProvider provider)
	{
		return provider.GetRequiredService<ISession>();
	}

	/// <summary>Retrieves an instance of <see cref="ISession" /> from <paramref name="context" />.</summary>
	public static ISession GetNHibernateSession(this IDataContext context)
	{
		return context.ServiceProvider.GetRequiredService<ISession>();
	}

	/// <summary>Retrieves an instance of <see cref="IStatelessSession" /> from <paramref name="provider" />.</summary>
	public static IStatelessSession GetNHibernateStatelessSession(this IServiceProvider provider)
	{
		return provider.GetRequiredService<IStatelessSession>();
	}

	/// <summary>Retrieves an instance of <see cref="IStatelessSession" /> from <paramref name="context" />.</summary>
	public static IStatelessSession GetNHibernateStatelessSession(this IDataContext context)
	{
		return context.Service<IStatelessSession>();
	}
}
