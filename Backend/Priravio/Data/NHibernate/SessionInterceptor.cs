/*
 * Logs NHibernate SQL and entity events at trace level and counts each save, delete, collection
 * update and collection removal in DataObjects, which NHibernateDataContext reads on dispose.
 * Whether tracing is on is read once in the constructor, so later log-level changes do not affect
 * an existing interceptor.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Type;
using System.Diagnostics.CodeAnalysis;


namespace Priravio.Data.NHibernate;

/// <summary>Logs NHibernate events.</summary>
sealed class SessionInterceptor : EmptyInterceptor, IDirtyTrackingInterceptor
{
	private readonly ILogger logger;
	private readonly bool isTraceEnabled;

	public SessionInterceptor(ILoggerFactory loggerFactory)
	{
		this.logger = loggerFactory.CreateLogger("Priravio.Data.SessionInterceptor");
		this.isTraceEnabled = this.logger.IsEnabled(LogLevel.Trace);
	}

	public int DataObjects { get; set; }
	private const bool TrackDirtyProperties = false;

	public override SqlString OnPrepareStatement(SqlString sql)
	{
		if (this.isTraceEnabled)
		{
			this.logger.LogTrace("Execute SQL: {Sql}, {Parameters}", sql, sql.GetParameters());
		}

		// Returned unchanged because the interceptor only observes the statement.
		return sql;
	}

	public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
	{
		// Each call counts one object, so saving an entity and then deleting it adds 2.
		this.DataObjects++;

		if (this.isTraceEnabled)
		{
			this.logger.LogTrace("OnSave Entity: {Entity}#{Id}, {state}", entity, id, state);
		}

		// Returning false tells NHibernate the interceptor did not modify the entity state.
		return false;
	}

	public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
	{
		this.DataObjects++;

		if (this.isTraceEnabled)
		{
			this.logger.LogTrace("OnDelete Entity: {Entity}#{Id}, {state}", entity, id, state);
		}
	}

	public override void OnCollectionUpdate(object collection, object key)
	{
		this.DataObjects++;

		if (this.isTraceEnabled)
		{
			this.logger.LogTrace("OnCollectionUpdate: {Collection}#{Key}", collection, key);
		}
	}

	public override void OnCollectionRemove(object collection, object key)
	{
		this.DataObjects++;

		if (this.isTraceEnabled)
		{
			this.logger.LogTrace("OnCollectionRemove: {Collection}#{Key}", collection, key);
		}
	}
}
