using Microsoft.Extensions.DependencyInjection;
using System;


namespace Priravio.Data;

/// <summary>The <see cref="IDataContext" /> of a DI scope: sessions are the scope's own (opened on first use, closed with the scope).</summary>
sealed class DataContext : IDataContext
{
	public DataContext(IServiceProvider serviceProvider)
	{
		this.ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
	}

	public IServiceProvider ServiceProvider { get; }

	public T Service<T>() where T : notnull
	{
		return this.ServiceProvider.GetRequiredService<T>();
	}

	public T GetSession<T>() where T : notnull
	{
		return this.ServiceProvider.GetRequiredService<T>();
	}
}
