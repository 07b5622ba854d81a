/*
 * Hands out increasing long ids for one table. InitAsync reads the highest stored id through the
 * base query and starts the counter 1000 above it, and NextId then increments it atomically, so
 * concurrent callers never share a value.
 */
using NHibernate;
using System.Threading.Tasks;
using System;
using System.Threading;

internal abstract class LongTableIdGenerator:TableIdGeneratorBase,IAsyncInitService
{
private long lastStoredId = 0;
private long currentId = 0;
private ISqlDialect dialect;
protected LongTableIdGenerator(ISqlDialect dialect) : base(dialect)
{
this.dialect = dialect;
}
public async Task InitAsync(IServiceScopeContext context)
{
long maxId = await this.GetMaxIdAsync(ServiceScopeContextExtensions.GetRequiredService<ISession>(context));
this.lastStoredId = maxId;
// Example: a stored maximum of 42 sets the counter to 1042, so the first NextId returns 1043.
this.currentId = maxId + 1000;
this.initialized = true;
}
public long NextId()
{
if (this.currentId == 0L && this.initialized == false)
{ throw new InvalidOperationException("id sequence not initialized"); }
return Interlocked.Increment(ref this.currentId);
}
public long GetCurrentId()
{
// Interlocked.Read keeps the 64-bit read atomic even on 32-bit platforms.
return Interlocked.Read(ref this.currentId);
}
private bool initialized = false;
}
