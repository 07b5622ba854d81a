#nullable enable

namespace Priravio.Data
{
    internal interface ISessionAccessor
    {
        global::NHibernate.ISession Session { get; }

        gh_eval_bkj Context { get; }

        global::NHibernate.ISessionFactory SessionFactory { get; }
    }
}
