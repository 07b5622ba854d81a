namespace Priravio.Data.NHibernate;

/// <summary>An NHibernate session handed out by the Priravio data layer (a decorator over the session of the scope).</summary>
internal interface INHibernateSession : global::NHibernate.ISession
{
}
