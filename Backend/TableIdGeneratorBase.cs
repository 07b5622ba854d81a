/*
 * Finds the highest id stored in the table a subclass names, as the starting point for the id
 * generators. GetMaxIdAsync runs the SQL from GetMaxIdSql through QueryMaxIdAsync, and then turns
 * the raw scalar the database returns into a long; subclasses may override either the query or its
 * text.
 */
using NHibernate;
using System.Threading.Tasks;
using System;
using System.Linq;

internal abstract class TableIdGeneratorBase
{
private ISqlDialect dialect;
protected TableIdGeneratorBase(ISqlDialect dialect)
{
this.dialect = dialect;
}
protected abstract string GetTableName();
protected async ValueTask<long> GetMaxIdAsync(ISession session)
{
object? result = await this.QueryMaxIdAsync(session);
var value = result;
// Drivers can return the Id column as int, long or text, so each form is converted to long; any
// other non-null type throws.
if (value is int)
		{
			return (int)value;
		}
		else if (value is long)
		{
			return (long)value;
		}
		else if (value is string)
		{
			var text = value as string;
			return long.Parse(text);
		}
		else if (result != null)
		{
			throw new InvalidOperationException($"id type not supported: {result.GetType()}");
		}
		else
		{
			// An empty table returns no row and so null, which becomes 0.
			return 0;
		}
}
protected virtual async Task<object?> QueryMaxIdAsync(ISession session)
{
return await session.CreateSQLQuery(this.GetMaxIdSql()).UniqueResultAsync();
}
protected virtual string GetMaxIdSql()
{
// Sorting by Id descending with LIMIT 1 returns at most one row, which UniqueResultAsync needs.
return "select " + this.dialect.QuoteColumn("Id") + " from " + this.dialect.QuoteTable(this.GetTableName()) + " order by " + this.dialect.QuoteColumn("Id") + " desc LIMIT 1";
}
}
