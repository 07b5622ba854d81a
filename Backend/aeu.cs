/*
 * Hands out string ids for file-system entries. InitAsync reads the Id of the row with the latest
 * SetupAtUtc, drops its last character, parses the rest and starts the counter 1000 above it.
 * NextId then increments the counter atomically and appends "F" for files or "D" for any other
 * kind, so InitAsync has to run first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;

#nullable disable

class FileSystemIdGenerator : IAsyncInitService
{
	private ISqlDialect _dialect;

	internal string LastId;

	internal ulong Current;

	internal bool Initialized;

	public FileSystemIdGenerator(ISqlDialect dialect)
	{
		this._dialect = dialect;
	}

	private string GetTableName()
	{
		return "tz_FileSystem";
	}

	private string BuildLastIdQuery()
	{
		return $"select {this._dialect.QuoteColumn("Id")} from {this._dialect.QuoteTable(this.GetTableName())} order by {this._dialect.QuoteColumn("SetupAtUtc")} desc LIMIT 1";
	}

	public async Task InitAsync(IServiceScopeContext context)
	{
		ISession session = ServiceScopeContextExtensions.GetRequiredService<ISession>(context);
		string lastId = await this.QueryLastIdAsync(session);
		// For a last id of "41F" this gives 41, so Current becomes 1041 and the first NextId
		// returns "1042F"; an empty table starts the counter at 1000.
		long last = lastId == null ? 0L : long.Parse(lastId.Substring(0, lastId.Length - 1));
		this.LastId = lastId;
		this.Current = (ulong)(last + 1000);
		this.Initialized = true;
	}

	private async ValueTask<string> QueryLastIdAsync(ISession session)
	{
		return await session.CreateSQLQuery(this.BuildLastIdQuery()).UniqueResultAsync<string>(default(CancellationToken));
	}

	public string NextId(FileEntryType kind)
	{
		if (this.Current == 0 && !this.Initialized)
		{
			throw new InvalidOperationException("id sequence not initialized");
		}
		// Interlocked keeps ids distinct across concurrent callers.
		return StringExtensions.ToInvariantString<ulong>(Interlocked.Increment(ref this.Current)) + ((kind == FileEntryType.File) ? "F" : "D");
	}
}
