namespace Priravio.Data.NHibernate;

/// <summary>An interceptor that counts the data objects a session saved or deleted, so the session is flushed only when needed.</summary>
interface IDirtyTrackingInterceptor
{
	int DataObjects { get; set; }
}
