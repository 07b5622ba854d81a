namespace Priravio.Data
{
    /// <summary>
    /// Marks a Priravio session wrapper that runs on an NHibernate stateless session (no first-level cache, no lazy loading).
    /// </summary>
    internal interface IStatelessSessionWrapper
    {
    }
}
