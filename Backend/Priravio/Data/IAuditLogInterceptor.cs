namespace Priravio.Data;

/// <summary>
/// A session interceptor that counts the changes (saves, updates, deletes) of its session.
/// </summary>
internal interface IAuditLogInterceptor
{
	int NumChanges { get; set; }
}
