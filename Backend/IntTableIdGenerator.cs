/*
 * Hands out increasing int ids for one table. InitAsync reads the table's highest stored id
 * through the base query and starts the counter 1000 above it, then NextId increments that counter
 * atomically for concurrent callers.
 */
using NHibernate;
using System.Threading.Tasks;
using System;
using System.Threading;

internal abstract class IntTableIdGenerator:TableIdGeneratorBase,IAsyncInitService
{
private int currentId = 0;
private bool initialized = false;
private ISqlDialect dialect;
protected IntTableIdGenerator(ISqlDialect dialect) : base(dialect)
{
this.dialect = dialect;
}
public async Task InitAsync(IServiceScopeContext context)
{
// The checked cast makes a stored maximum beyond the int range throw OverflowException rather than
// wrap.
int maxId = checked((int)await this.GetMaxIdAsync(ServiceScopeContextExtensions.GetRequiredService<ISession>(context)));
this.lastStoredId = maxId;
this.currentId = maxId + 1000;
this.initialized = true;
}
public int NextId()
{
// Calls before InitAsync completes throw here rather than hand out ids from zero.
if (this.currentId == 0 && this.initialized == false)
{ throw new InvalidOperationException("id sequence not initialized"); }
return Interlocked.Increment(ref this.currentId);
}
public int GetCurrentId()
{
return Volatile.Read(ref this.currentId);
}
private int lastStoredId;
}
