using System;
using NHibernate;

namespace Priravio.Enterprise.Data.Contexts.SessionContext
{
	/// <summary>A <see cref="ISessionContext" /> over a stateful NHibernate <see cref="ISession" />.</summary>
	internal sealed class NHibernateSessionContext : ISessionContext
	{
		private readonly ISession session;

		public NHibernateSessionContext(ISession session)
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		public ISessionFactory GetSessionFactory()
		{
			return session.SessionFactory;
		}
	}
}
