namespace Priravio.Data.NHibernate;

/// <summary>
/// 标记基于 NHibernate 会话的 <typeparamref name="T0"/> 类型的 DAO
/// </summary>
/// <typeparam name="T0"> 要操作的数据类型 </typeparam>
internal interface INHibernateDao<T0> where T0 : class
{
}
