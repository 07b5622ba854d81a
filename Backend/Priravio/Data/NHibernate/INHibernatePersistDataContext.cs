using NHibernate;


namespace Priravio.Data.NHibernate;

/// <summary>A data context whose changes are persisted through an NHibernate session, with the session's flush mode.</summary>
interface INHibernatePersistDataContext
{
	FlushMode GetFlushMode();

	void SetFlushMode(FlushMode flushMode);
}
