using NHibernate;
using System.Threading.Tasks;
using System;
using System.Threading;

internal abstract class gh_eval_mw:gh_eval_m2,gh_eval_bgr
{
private long lastStoredId = 0;
private long currentId = 0;
private gh_eval_bg dialect;
protected gh_eval_mw(gh_eval_bg dialect) : base(dialect)
{
this.dialect = dialect;
}
public async Task eval_bn(gh_eval_abb context)
{
long maxId = await this.eval_c(gh_eval_aba.eval_b<ISession>(context));
this.lastStoredId = maxId;
this.currentId = maxId + 1000;
this.initialized = true;
}
public long b()
{
if (this.currentId == 0L && this.initialized == false)
{ throw new InvalidOperationException("id sequence not initialized"); }
return Interlocked.Increment(ref this.currentId);
}
public long a()
{
return Interlocked.Read(ref this.currentId);
}
private bool initialized = false;
}
