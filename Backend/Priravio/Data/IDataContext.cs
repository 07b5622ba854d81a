using System;


namespace Priravio.Data;

/// <summary>The data services of one DI scope (a request, a job): the scope's service provider and its sessions.</summary>
interface IDataContext
{
	IServiceProvider ServiceProvider { get; }

	/// <summary>Resolves a service of the scope.</summary>
	T Service<T>() where T : notnull;

	/// <summary>Resolves the scope's session of type <typeparamref name="T" /> (NHibernate <c>ISession</c> or <c>IStatelessSession</c>).</summary>
	T GetSession<T>() where T : notnull;
}
