

namespace Priravio.Data.NHibernate;

/// <summary>Gives the NHibernate session of the current scope, opened on first use.</summary>
interface INHibernateDataContext
{
	global::NHibernate.ISession GetSession();
}
