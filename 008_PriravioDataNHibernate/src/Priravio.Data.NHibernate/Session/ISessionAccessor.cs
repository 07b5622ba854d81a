#nullable enable

namespace Priravio.Data
{
    internal interface ISessionAccessor
    {
        NHibernate.ISession Session { get; }

        gh_eval_bkj Context { get; }

        NHibernate.ISessionFactory SessionFactory { get; }
    }
}
