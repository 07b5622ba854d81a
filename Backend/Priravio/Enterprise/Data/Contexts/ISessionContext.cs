using NHibernate;

namespace Priravio.Enterprise.Data.Contexts
{
	/// <summary>The NHibernate session (stateful or stateless) a unit of data work runs on.</summary>
	internal interface ISessionContext
	{
		/// <summary>The session factory the session was opened from.</summary>
		ISessionFactory GetSessionFactory();
	}
}
