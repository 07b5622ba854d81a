using System;
using NHibernate;

namespace Priravio.Enterprise.Data.Contexts.SessionContext
{
	/// <summary>A <see cref="ISessionContext" /> over an NHibernate <see cref="IStatelessSession" />.</summary>
	internal sealed class NHibernateStatelessSessionContext : ISessionContext
	{
		private readonly IStatelessSession session;

		public NHibernateStatelessSessionContext(IStatelessSession session)
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		public ISessionFactory GetSessionFactory()
		{
			return session.GetSessionImplementation().Factory;
		}
	}
}
