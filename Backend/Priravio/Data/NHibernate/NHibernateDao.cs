using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using NHibernate;
using NHibernate.Impl;
using NHibernate.Linq;
using NHibernate.Metadata;
using NHibernate.Type;

using Priravio.Collections.Pagination;

namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>
/// 提供基于 <typeparamref name="T0"/> 类型的 DAO 的操作的类型
/// </summary>
/// <typeparam name="T0"> 要操作的数据类型 </typeparam>
internal partial class NHibernateDao<T0> : INHibernateDao<T0>, ISessionAccessor, IRepository<T0>, IRepository, IResettable, IReadRepository<T0> where T0 : class
{
    /// <summary>
    ///     所操作的类型
    /// </summary>
    private static readonly System.Type s_entityType;

    /// <summary>
    ///     所操作类型的属性
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo> s_properties;

    /// <summary>
    ///     会话工厂接口
    /// </summary>
    protected readonly global::NHibernate.ISessionFactory _sessionFactory;

    /// <summary>
    /// 提供 ISession 实例的接口
    /// </summary>
    protected readonly INHibernateDataContext _dataContext;

    /// <summary>
    /// 实体类型的元数据
    /// </summary>
    protected internal readonly IClassMetadata _classMetadata;

    /// <summary>
    /// 标识列的类型
    /// </summary>
    protected readonly IType _identifierType;

    /// <summary>
    /// 标识列的名字
    /// </summary>
    protected readonly string _identifierName;

    /// <summary>
    /// 实体名称
    /// </summary>
    protected readonly string _entityName;

    /// <summary>
    ///     用于查询的 HQL 语句
    /// </summary>
    private readonly string _fromHql;

    /// <summary>
    /// 查询所有实体的查询
    /// </summary>
    private readonly global::NHibernate.Impl.DetachedQuery _findAllQuery;

    /// <summary>
    /// 统计实体总数的查询
    /// </summary>
    private readonly global::NHibernate.Impl.DetachedQuery _countQuery;

    /// <summary>
    /// 按标识集合查询实体的查询
    /// </summary>
    private readonly global::NHibernate.Impl.DetachedQuery _findByIdsQuery;

    /// <summary>
    ///     “ORDER BY”关键字的正则表达式
    /// </summary>
    private static readonly Regex s_orderByRegex;

    /// <summary>
    ///     缓存的 Session 包装器
    /// </summary>
    [System.Diagnostics.CodeAnalysis.AllowNull, System.Diagnostics.CodeAnalysis.MaybeNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Priravio.Data.ISession _sessionWrapper;

    /// <summary>
    /// 初始化 <see cref="NHibernateDao{T0}"/> 类型的新实例
    /// </summary>
    /// <param name="sessionFactory">提供 NHibernate <see cref="T:NHibernate.ISession" /> 创建能力的接口</param>
    /// <param name="sessionAccessor">提供 NHibernate <see cref="T:NHibernate.ISession" /> 实例的访问接口</param>
    public NHibernateDao(global::NHibernate.ISessionFactory sessionFactory, INHibernateDataContext sessionAccessor)
    {
        _dataContext = sessionAccessor ?? throw new System.ArgumentNullException(nameof(sessionAccessor));

        _sessionFactory = sessionFactory ??
            throw new System.ArgumentNullException(nameof(sessionFactory), "仓储层需要根据 ISessionFactory 获取Session，但未能获取 ISessionFactory 的实例。");

        global::NHibernate.Metadata.IClassMetadata meta = sessionFactory.GetClassMetadata(NHibernateDao<T0>.s_entityType);

        if(meta is null)
            throw new global::NHibernate.HibernateException($"未能在 NHibernate SessionFactory 中找到实体类型 \"{NHibernateDao<T0>.s_entityType.FullName}\" 的信息，请确认您是否为此类配置了 Mapping。");

        _classMetadata = meta;
        _identifierName = _classMetadata.IdentifierPropertyName;
        _identifierType = _classMetadata.IdentifierType;
        _entityName = _classMetadata.EntityName;
        _fromHql = $"from {_entityName}";
        _findAllQuery = new global::NHibernate.Impl.DetachedQuery(_fromHql);
        _countQuery = new global::NHibernate.Impl.DetachedQuery($"select count(*) from {_entityName}");
        _findByIdsQuery = new global::NHibernate.Impl.DetachedQuery($"from {_entityName} where {_identifierName} in (:identities)");
    }

    /// <summary>
    ///     获取可被当前命名空间以下成员安全访问的属性
    /// </summary>
    /// <param name="type">要查看其属性的类的类型</param>
    /// <returns>所有可以安全访问的属性</returns>
    private static System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo> GetAccessibleProperties(System.Type type)
    {
        System.Reflection.PropertyInfo[] properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>(properties.Length);

        for(int i = 0; i < properties.Length; i++)
        {
            PropertyInfo prop = properties[i];
            string propName = prop.Name;

            if(!props.TryGetValue(propName, out PropertyInfo existing))
                props.Add(propName, prop);
            else if(prop.DeclaringType == type)
                props[propName] = prop;
            else if(existing.DeclaringType is not null && existing.DeclaringType.IsAssignableFrom(prop.DeclaringType))
                props[propName] = prop;
        }

        return props;
    }

    /// <summary>
    ///     获取一个可由当前 NHibernate.ISession 管理的 HQL 查询
    /// </summary>
    /// <param name="hql">
    ///     HQL 查询语段
    /// </param>
    /// <returns>
    ///     NHibernate.IQuery
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    protected global::NHibernate.IQuery CreateQuery(string hql) => GetSession().CreateQuery(hql);

    /// <summary>
    ///     获取一个可由当前 NHibernate.ISession 管理的 SQL 查询
    /// </summary>
    /// <param name="sql"> SQL 查询语段 </param>
    /// <returns> NHibernate.ISQLQuery </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    protected global::NHibernate.ISQLQuery CreateSqlQuery(string sql) => GetSession().CreateSQLQuery(sql);

    /// <summary>
    ///     获取一个可由当前 NHibernate.ISession 管理的 SQL 查询
    /// </summary>
    /// <param name="sql"> SQL 查询语段 </param>
    /// <param name="parameters"> 与查询相关的参数名 </param>
    /// <param name="parameterValues"> 与查询相关的参数值 </param>
    /// <returns> NHibernate.ISQLQuery </returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当参数 parameterValues 为空引用时
    /// </exception>
    /// <exception cref="T:System.ArgumentException">
    ///     当 sql 为空引用时，或 parameters.Length != parameterValues.Length
    /// </exception>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    protected global::NHibernate.ISQLQuery CreateSqlQuery(string sql, string[] parameters, object[] parameterValues)
    {
        if(sql is null) throw new ArgumentException(nameof(sql));

        ISQLQuery query = CreateSqlQuery(sql);

        if(parameters is null || parameters.Length == 0) return query;
        if(parameterValues is null) throw new ArgumentNullException(nameof(parameterValues));
        if(parameters.Length != parameterValues.Length) throw new ArgumentException("parameters.Length != parameterValues.Length", nameof(parameters));

        for(int i = 0; i < parameters.Length; i++)
        {
            if(parameters[i] is null) throw new ArgumentNullException($"parameters[{i}]");

            query.SetParameter(parameters[i], parameterValues[i]);
        }

        return query;
    }

    /// <summary>
    /// 使指定的瞬时实例持久化
    /// </summary>
    /// <param name="entity"> 要持久化的实体 </param>
    public void Persist(T0 entity) => GetSession().Persist(entity);

    /// <summary>
    ///     创建一个 NHibernate.Criterion.ICriteria 查询实例
    /// </summary>
    /// <returns> NHibernate.Criterion.ICriteria </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    protected internal global::NHibernate.ICriteria CreateCriteria() => GetSession().CreateCriteria(GetEntityType());

    #region private

    #region Paginated

    /// <summary>
    ///     获取基于 HQL 的分析查询总数的 NHibernate.IQuery
    /// </summary>
    /// <param name="hql"> HQL 查询语段 </param>
    /// <returns> NHibernate.IQuery </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    private global::NHibernate.IQuery CreateCountQuery(string hql)
    {
        int num = NHibernateDao<T0>.IndexOfOrderBy(hql);

        return num == -1
            ? GetSession().CreateQuery("select count(*) " + hql)
            : GetSession().CreateQuery("select count(*) " + hql[..num]);
    }

    /// <summary>
    ///     获取“OREDR BY”关键字的索引值
    /// </summary>
    /// <param name="hql"> HQL 查询语段 </param>
    /// <returns> “OREDR BY”关键字的索引值 </returns>
    private static int IndexOfOrderBy(string hql)
    {
        int num = hql.LastIndexOf(" ORDER BY ", System.StringComparison.OrdinalIgnoreCase);

        if(num != -1) return num;
        System.Text.RegularExpressions.Match match = NHibernateDao<T0>.s_orderByRegex.Match(hql);
        bool flag = match is not null && match.Success;

        return flag
            ? hql.LastIndexOf(match.Value, System.StringComparison.Ordinal)
            : -1;
    }

    #endregion Paginated

    /// <summary>
    /// 提供 <see cref="T:NHibernate.ISession" /> 实例的接口
    /// </summary>
    public global::NHibernate.ISession GetSession() => _dataContext.GetSession() ??
            throw new System.InvalidOperationException($"[{GetType().FullName}] Could not get value from {typeof(INHibernateDataContext).FullName}");

    /// <summary>
    /// 缓存的 Session 包装器
    /// </summary>
    public Priravio.Data.ISession GetSessionWrapper() => _sessionWrapper ??= SessionWrapperFactory.WrapSession(GetSession());

    /// <summary>
    /// 提供 ISession 实例的接口
    /// </summary>
    public INHibernateDataContext GetDataContext() => _dataContext;

    /// <summary>
    /// 会话工厂接口
    /// </summary>
    public global::NHibernate.ISessionFactory GetSessionFactory() => _sessionFactory;

    #endregion private

    #region implement

    /// <summary>
    /// 要操作的实体类型
    /// </summary>
    public System.Type GetEntityType() => NHibernateDao<T0>.s_entityType;

    /// <summary>
    ///     获取单个实体
    /// </summary>
    /// <param name="expression">
    ///     表达式，用于获取该实体对象的标识及其实例内容
    /// </param>
    /// <returns>
    ///     满足条件的唯一实体，实体不存在时为 null
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException" />
    public T0 QuerySingleOrDefault(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).SingleOrDefault();

    /// <summary>
    ///     使用指定表达式异步获取单个实体
    /// </summary>
    /// <param name="expression">
    ///     表达式，用于获取该实体对象的标识及其实例内容
    /// </param>
    /// <returns>
    ///     异步操作。满足条件的唯一实体，实体不存在时为 null
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException" />
    public System.Threading.Tasks.Task<T0> QuerySingleOrDefaultAsync(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).SingleOrDefaultAsync();

    /// <summary>
    ///     返回具有当前映射的指定实例 ID 的持久实例，如果不存在则返回 NULL
    /// </summary>
    /// <param name="id">
    ///     要查询的实体类型关联的表的标识
    /// </param>
    /// <returns>
    ///     指定的实体对象，实体不存在时为 null
    /// </returns>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public T0 GetById(object id) => (T0)GetSession().Get(NHibernateDao<T0>.s_entityType, id);

    /// <summary>
    ///     返回具有当前映射的指定实例 ID 的持久实例，如果不存在则返回 NULL
    /// </summary>
    /// <param name="id">
    ///     要查询的实体类型关联的表的标识
    /// </param>
    /// <returns>
    ///     指定的实体对象，实体不存在时为 null
    /// </returns>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException" />
    /// <exception cref="T:System.Threading.Tasks.TaskCanceledException" />
    public System.Threading.Tasks.Task<T0> GetByIdAsync(object id) =>
        id is null ? throw new System.ArgumentNullException(nameof(id)) :
            GetSession().GetAsync<T0>(id);

    /// <summary>获取指定表达式的第一个实体</summary>
    /// <param name="expression">提供获取该实体对象的标识及其实例内容</param>
    /// <returns>
    ///     异步操作。满足条件的第一个实体
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException" />
    /// <exception cref="T:System.InvalidOperationException">没有满足条件的实体时</exception>
    public System.Threading.Tasks.Task<T0> FirstAsync(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).FirstAsync();

    /// <summary>获取指定标识的单个实体</summary>
    /// <param name="id">要查询的实体类型关联的表的标识</param>
    /// <returns>
    ///     异步操作。指定标识的实体，实体不存在时引发异常
    /// </returns>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException" />
    public System.Threading.Tasks.Task<T0> GetOrThrowAsync(object id)
    {
        if(id is null) throw new System.ArgumentNullException(nameof(id));

        return GetRequiredAsync();

        async System.Threading.Tasks.Task<T0> GetRequiredAsync() =>
            await GetSession().GetAsync<T0>(id) ?? throw new EntityNotFoundException(id, GetEntityType(), null);
    }

    /// <summary>获取指定标识的单个实体</summary>
    /// <param name="id">要查询的实体类型关联的表的标识</param>
    /// <returns>
    ///     指定标识的实体，实体不存在时引发异常
    /// </returns>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public T0 GetOrThrow(object id) => ((T0)GetSession().Get(NHibernateDao<T0>.s_entityType, id)) ?? throw new EntityNotFoundException(id, GetEntityType(), null);

    /// <summary>
    ///     通过清理可缓存的数据并执行挂起的 SQL 语句来同步当前底层连接的状态。它不会正常提交底层事务。
    /// </summary>
    public System.Threading.Tasks.Task FlushAsync() => GetSession().FlushAsync();

    /// <summary>
    ///     获取具有当前映射的指定实例 ID 的持久实例
    /// </summary>
    /// <param name="id">
    ///     指定实例 ID
    /// </param>
    /// <returns>
    ///     如果包含其状态加载的延迟获取代理返回的持久实例
    /// </returns>
    /// <exception cref="T:NHibernate.ObjectNotFoundException">
    ///     没有找到匹配的记录
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当参数 id 为空引用时
    /// </exception>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public T0 Load(object id) => id is null
        ? throw new System.ArgumentNullException(nameof(id))
        : (T0)GetSession().Load(GetEntityType(), id);

    /// <summary>
    ///     获取具有当前映射的指定实例 ID 的持久实例
    /// </summary>
    /// <param name="id">
    ///     指定实例 ID
    /// </param>
    /// <returns>
    ///     如果包含其状态加载的延迟获取代理返回的持久实例
    /// </returns>
    /// <exception cref="T:NHibernate.ObjectNotFoundException">
    ///     没有找到匹配的记录
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当参数 id 为空引用时
    /// </exception>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public System.Threading.Tasks.Task<T0> LoadAsync(object id) =>
        id is null
            ? throw new System.ArgumentNullException(nameof(id))
            : GetSession().LoadAsync<T0>(id);

    /// <summary>
    ///     将具有指定标识的持久实例的状态加载到给定的实体中
    /// </summary>
    /// <param name="id">
    ///     要查询的实体类型关联的表的标识
    /// </param>
    /// <param name="entity">
    ///     要加载的实体
    /// </param>
    /// <returns>
    ///     指定的实体（与作为参数传递的实例相同）
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当 id 为 null 时
    /// </exception>
    /// <exception cref="T:NHibernate.ObjectNotFoundException">
    /// </exception>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public T0 Load(object id, T0 entity)
    {
        if(id is null) throw new System.ArgumentNullException(nameof(id));

        GetSession().Load(entity, id);

        return entity;
    }

    /// <summary>
    ///     异步将具有指定标识的持久实例的状态加载到给定的实体中
    /// </summary>
    /// <param name="id">
    ///     要查询的实体类型关联的表的标识
    /// </param>
    /// <param name="entity">
    ///     要加载的泛型实体
    /// </param>
    /// <returns>
    ///     异步操作。该实体
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当 id 为 null 时
    /// </exception>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    public async System.Threading.Tasks.Task<T0> LoadAsync(object id, T0 entity)
    {
        if(id is null) throw new System.ArgumentNullException(nameof(id));

        await GetSession().LoadAsync(entity, id);

        return entity;
    }

    /// <summary>
    ///     从底层数据库重新读取给定已实例化实例的状态
    /// </summary>
    /// <param name="entity">
    ///     要刷新的泛型类型
    /// </param>
    /// <returns>
    ///     该实体
    /// </returns>
    /// <exception cref="T:NHibernate.ObjectNotFoundException">
    ///     如果没有记录被刷新
    /// </exception>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ObjectDisposedException" />
    public T0 RefreshEntity(T0 entity)
    {
        GetSession().Refresh(entity, global::NHibernate.LockMode.None);

        return entity;
    }

    /// <summary>
    ///     通过query查询检索到的对象唯一性，如果没有查询到对象返回null.
    /// </summary>
    /// <param name="hql">
    ///     用于查询持久对象的HQL语句
    /// </param>
    /// <param name="value">
    ///     参数值
    /// </param>
    /// <returns>
    ///     如果没有查询到符合条件的对象返回null.
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException">
    ///     如果查询返回超过1行结果
    /// </exception>
    protected internal T0 UniqueByHql(string hql, object value) =>
            GetSession().CreateQuery(hql).SetParameter(0, value).UniqueResult<T0>();

    /// <summary>
    ///     通过query查询检索到的对象唯一性，如果没有查询到对象返回null.
    /// </summary>
    /// <param name="hql">
    ///     用于查询持久对象的HQL语句
    /// </param>
    /// <param name="parameterValues">
    ///     查询参数
    /// </param>
    /// <returns>
    ///     如果没有查询到符合条件的对象返回null.
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException">
    ///     如果查询返回超过1行结果
    /// </exception>
    protected internal T0 UniqueByHql(string hql, object[] parameterValues)
    {
        ISession session = GetSession();

        IQuery query = session.CreateQuery(hql);

        if(parameterValues is not null && parameterValues.Length > 0)
        {
            for(int i = 0; i < parameterValues.Length; i++)
                query.SetParameter(i, parameterValues[i]);
        }

        return query.UniqueResult<T0>();
    }

    #endregion implement

    #region 数据操作

    /// <summary>
    ///  持久化指定的实例
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    public void SaveEntities(System.Collections.Generic.IEnumerable<T0> entities)
    {
        if(entities is null) return;

        global::NHibernate.ISession session = GetSession();

        foreach(T0 item in entities)
            session.Save(_entityName, item);
    }

    /// <summary>
    ///  持久化指定的实例
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public async System.Threading.Tasks.Task SaveEntitiesAsync(System.Collections.Generic.IEnumerable<T0> entities)
    {
        global::NHibernate.ISession session = GetSession();

        foreach(T0 item in entities)
            await session.SaveAsync(item);
    }

    /// <summary>
    /// 持久化指定的实例
    /// </summary>
    /// <param name="entity">将要控制的实例</param>
    /// <returns>如果成功则为已持久化的实例的标识</returns>
    public object SaveEntity(T0 entity) => GetSession().Save(_entityName, entity);

    /// <summary>
    /// 持久化指定的实例
    /// </summary>
    /// <param name="entity">将要控制的实例</param>
    /// <returns>异步操作, 如果成功则为已持久化的实例的标识</returns>
    public System.Threading.Tasks.Task<object> SaveEntityAsync(T0 entity) => GetSession().SaveAsync(_entityName, entity);

    /// <summary>
    ///  更新指定的实例 
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    public void UpdateEntities(System.Collections.Generic.IEnumerable<T0> entities)
    {
        if(entities is null) return;

        global::NHibernate.ISession session = GetSession();

        foreach(T0 item in entities)
            session.Update(_entityName, item);
    }

    /// <summary>
    ///  更新指定的实例 
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public async System.Threading.Tasks.Task UpdateEntitiesAsync(System.Collections.Generic.IEnumerable<T0> entities)
    {
        global::NHibernate.ISession session = GetSession();

        foreach(T0 item in entities)
            await session.UpdateAsync(item);
    }

    /// <summary>
    /// 更新指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    public void UpdateEntity(T0 entity) => GetSession().Update(_entityName, entity);

    /// <summary>
    ///  更新指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public System.Threading.Tasks.Task UpdateEntityAsync(T0 entity) => GetSession().UpdateAsync(_entityName, entity);

    /// <summary>
    /// 保存或更新指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    public void SaveOrUpdate(T0 entity) => GetSession().SaveOrUpdate(_entityName, entity);

    /// <summary>
    /// 保存或更新指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public System.Threading.Tasks.Task SaveOrUpdateAsync(T0 entity) => GetSession().SaveOrUpdateAsync(_entityName, entity);

    /// <summary>
    /// 从会话缓存中移除指定的实体
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    public void Evict(T0 entity) => GetSession().Evict(entity);

    /// <summary>
    /// 删除指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    public void DeleteEntity(T0 entity) => GetSession().Delete(_entityName, entity);

    /// <summary>
    /// 删除指定的实例 
    /// </summary>
    /// <param name="entity"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public System.Threading.Tasks.Task DeleteEntityAsync(T0 entity) => GetSession().DeleteAsync(_entityName, entity);

    /// <summary>
    ///  删除指定的实例 
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    public void DeleteEntities(System.Collections.Generic.IEnumerable<T0> entities)
    {
        if(entities is null) return;

        ISession session = GetSession();

        using IEnumerator<T0> enumerator = entities.GetEnumerator();

        while(enumerator.MoveNext())
        {
            T0 entry = enumerator.Current;

            session.Delete(_entityName, entry);
        }
    }

    /// <summary>
    ///  删除指定的实例
    /// </summary>
    /// <param name="entities"> 将要控制的实例 </param>
    /// <returns> 异步操作 </returns>
    public async System.Threading.Tasks.Task DeleteEntitiesAsync(System.Collections.Generic.IEnumerable<T0> entities)
    {
        if(entities is null) return;

        ISession session = GetSession();

        foreach(T0 entry in entities)
            await session.DeleteAsync(_entityName, entry);
    }

    /// <summary>
    ///     移除满足指定表达式的实体
    /// </summary>
    /// <param name="expression">
    ///     表达式，用于获取该实体对象的标识及其实例内容
    /// </param>
    /// <returns>
    ///     受影响的条数
    /// </returns>
    /// <exception cref="T:NHibernate.TransientObjectException" />
    /// <exception cref="T:NHibernate.ObjectDeletedException" />
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:System.ArgumentNullException">
    /// </exception>
    public int DeleteWhere(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression)
    {
        int result;
        System.Collections.Generic.IList<T0> list = List(expression);

        if(list is null || list.Count == 0)
        {
            result = 0;
        }
        else
        {
            if(list.Count == 1)
            {
                GetSession().Delete(_entityName, list[0]);

                result = 1;
            }
            else
            {
                ISession session = GetSession();

                for(int i = 0; i < list.Count; ++i)
                    session.Delete(_entityName, list[i]);

                result = list.Count;
            }
        }

        return result;
    }

    /// <summary>
    ///     移除指定标识的实体
    /// </summary>
    /// <param name="idStr">
    ///     用于获取删除目标的标识
    /// </param>
    /// <returns>
    ///     受影响的条数
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///     idStr 为空引用时
    /// </exception>
    /// <exception cref="T:System.ArgumentException">
    ///     idStr 无法转换 id 类型时
    /// </exception>
    /// <exception cref="T:NHibernate.HibernateException" />
    public int DeleteByIdText(string idStr)
    {
        object id = null;

        if(idStr is null) throw new System.ArgumentNullException(nameof(idStr));

        if(_identifierType.ReturnedClass == TypeInfoCache<string>.TargetType)
        {
            id = idStr;
        }
        else if(!TryConvertId(_identifierType.ReturnedClass, idStr, ref id))
        {
            throw new System.ArgumentException(
                $"Can not convert idStr '{idStr}' to {_identifierType.ReturnedClass.FullName}");
        }

        return GetSession().Delete(
            string.Format("from {0} where {1} = ? ", _entityName, _identifierName),
            id, _identifierType);
    }

    /// <summary>
    ///     移除指定标识的实体
    /// </summary>
    /// <param name="id">
    ///     用于获取删除目标的标识
    /// </param>
    /// <returns>
    ///     受影响的条数
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    public int DeleteById(object id) => GetSession().Delete(string.Format("from {0} where {1} = ? ", _entityName, _identifierName), id, _identifierType);

    /// <summary>
    ///     移除指定标识的实体
    /// </summary>
    /// <param name="ids">
    ///     要删除的实体的标识集合
    /// </param>
    /// <returns>
    ///     受影响的行数
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    public int DeleteByIds(System.Collections.IEnumerable ids)
    {
        int result;

        if(ids is null)
        {
            result = 0;
        }
        else
        {
            ISession session = GetSession();

            string databaseSqlL = string.Format("from {0} where {1} = ? ", _entityName, _identifierName);

            int affectedCount = 0;

            foreach(object id in ids)
                affectedCount += session.Delete(databaseSqlL, id, _identifierType);

            result = affectedCount;
        }

        return result;
    }

    #endregion 数据操作

    #region Query Method

    /// <summary>
    ///     查询所有数据
    /// </summary>
    /// <returns>
    ///     持久化对象列表
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    /// <exception cref="T:NHibernate.QueryException" />
    public virtual System.Collections.Generic.IList<T0> ListAll() => _findAllQuery.GetExecutableQuery(GetSession()).List<T0>();

    /// <summary>
    ///     使用指定的 HQL 语句，返回查询的结果列表
    /// </summary>
    /// <param name="hql"> HQL 语句，如 "from UserItem as o where o.name = :name" </param>
    /// <returns> 查询结果 </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    /// <exception cref="T:NHibernate.AssertionFailure" />
    protected internal virtual System.Collections.Generic.IList<T0> ListByHql(string hql) => GetSession().CreateQuery(hql).List<T0>();

    /// <summary>
    /// 获取指定标识集合对应的持久化对象
    /// </summary>
    /// <param name="ids"> 查询标识 </param>
    /// <returns> 持久化对象列表 </returns>
    public System.Collections.Generic.IList<T0> GetByIds(System.Collections.IEnumerable ids)
    {
        System.Collections.Generic.IList<T0> result;

        if(ids is null)
            result = new System.Collections.Generic.List<T0>();
        else
            result = _findByIdsQuery.GetExecutableQuery(GetSession()).SetParameterList("identities", ids).List<T0>();

        return result;
    }

    /// <summary>
    /// 获取指定标识集合对应的持久化对象
    /// </summary>
    /// <param name="ids"> 查询标识 </param>
    /// <returns> 异步操作。持久化对象列表 </returns>
    public async System.Threading.Tasks.Task<System.Collections.Generic.IList<T0>> GetByIdsAsync(System.Collections.IEnumerable ids)
    {
        if(ids is null) return new System.Collections.Generic.List<T0>();

        return await _findByIdsQuery.GetExecutableQuery(GetSession()).SetParameterList("identities", ids).ListAsync<T0>();
    }

    /// <summary>
    /// 查询所有数据
    /// </summary>
    /// <returns> 异步操作。持久化对象列表 </returns>
    public virtual System.Threading.Tasks.Task<System.Collections.Generic.IList<T0>> ListAllAsync() => _findAllQuery.GetExecutableQuery(GetSession()).ListAsync<T0>();

    /// <summary>
    /// 获取实体总数。
    /// </summary>
    /// <returns> 实体总数。 </returns>
    public virtual int CountAll() => (int)_countQuery.GetExecutableQuery(GetSession()).UniqueResult<long>();

    /// <summary>
    /// 获取满足给定表达式的实体总数。
    /// </summary>
    /// <param name="expression"> 表达式，用于获取该实体对象的标识及其实例内容 </param>
    /// <returns> 满足条件的实体总数。 </returns>
    public int CountWhere(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).Count();

    /// <summary>
    /// 查询满足给定表达式的持久化对象
    /// </summary>
    /// <param name="expression"> 表达式，用于获取该实体对象的标识及其实例内容 </param>
    /// <returns> 满足条件的实例列表 </returns>
    public System.Collections.Generic.IList<T0> List(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).ToList();

    /// <summary>
    /// 异步查询满足给定表达式的持久化对象
    /// </summary>
    /// <param name="expression"> 表达式，用于获取该实体对象的标识及其实例内容 </param>
    /// <returns> 异步操作。满足条件的实例列表 </returns>
    public System.Threading.Tasks.Task<System.Collections.Generic.List<T0>> ListAsync(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression).ToListAsync();

    /// <summary>
    /// 查询是否存在指定的实体
    /// </summary>
    /// <param name="expression"> 表达式，用于获取该实体对象的标识及其实例内容 </param>
    /// <returns> 如果至少有一个符合给定表达式的实例则为 true </returns>
    public bool ExistsWhere(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => CountWhere(expression) > 0;

    /// <summary>
    /// 查询是否存在指定的实体
    /// </summary>
    /// <param name="id">要查询的实体类型关联的表的标识</param>
    /// <returns>如果存在具有该标识的实例则为true</returns>
    public bool ExistsById(object id) => GetById(id) is not null;

    /// <summary>
    /// 查询所有数据
    /// </summary>
    /// <returns>持久化对象列表</returns>
    public virtual System.Linq.IQueryable<T0> QueryAll() => GetSession().Query<T0>();

    /// <summary>
    /// 查询所有数据
    /// </summary>
    /// <returns> 持久化对象列表 </returns>
    public virtual System.Linq.IQueryable<T0> GetQueryable() => QueryAll();

    /// <summary>
    /// 查询满足指定表达式的持久化对象
    /// </summary>
    /// <returns> 满足条件的实例列表 </returns>
    public virtual System.Linq.IQueryable<T0> QueryWhere(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => GetSession().Query<T0>().Where(expression);

    /// <summary>
    /// 移除满足给定表达式的实体。
    /// </summary>
    /// <param name="expression">
    /// 表达式，用于获取该实体对象的标识及其实例内容
    /// </param>
    /// <returns>
    /// 受影响的条数。
    /// </returns>
    int IRepository<T0>.Delete(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression) => DeleteWhere(expression);

    /// <summary>
    /// 获取HQL分项查询的结果
    /// </summary>
    /// <param name="hql">HQL 查询语段</param>
    /// <param name="firstResult">
    /// 分项查询的起始值
    /// </param>
    /// <param name="maxResults">
    /// 分项查询的结果数
    /// </param>
    /// <returns>持久化对象列表</returns>
    protected internal System.Collections.Generic.IList<T0> ListByHql(string hql, int firstResult, int maxResults)
    {
        global::NHibernate.IQuery query = GetSession().CreateQuery(hql);

        QueryPagingExtensions.Range(query, firstResult, maxResults);

        return query.List<T0>();
    }

    /// <summary>
    /// 获取分项查询的结果
    /// </summary>
    /// <param name="firstResult">范围查询的起始索引(第一个结果索引值从0开始)</param>
    /// <param name="maxResults"> 分项查询的结果数 </param>
    /// <returns> 持久化对象列表 </returns>
    public virtual System.Collections.Generic.IList<T0> ListAll(int firstResult, int maxResults)
    {
        global::NHibernate.IQuery query = GetSession().CreateQuery(_fromHql);
        QueryPagingExtensions.Range(query, firstResult, maxResults);

        return query.List<T0>();
    }

    /// <summary>
    /// 获取所有实体的分页查询结果
    /// </summary>
    /// <param name="pagination">分页查询条件</param>
    /// <returns>
    /// Priravio.Collections.Pagination.PaginatedResult&lt;T&gt;
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    public Priravio.Collections.Pagination.PaginatedResult<T0> GetPage(Priravio.Collections.Pagination.IPagination pagination) => this.GetPage(_fromHql, pagination);

    /// <summary>
    /// 使用指定的表达式和条件，进行分页查询
    /// </summary>
    /// <param name="expression">表达式，用于筛选实体</param>
    /// <param name="pagination">分页查询条件</param>
    /// <returns>
    /// Priravio.Collections.Pagination.PaginatedResult&lt;T&gt;
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// </exception>
    /// <exception cref="T:NHibernate.HibernateException" />
    public Priravio.Collections.Pagination.PaginatedResult<T0> GetPage(System.Linq.Expressions.Expression<System.Func<T0, bool>> expression, Priravio.Collections.Pagination.IPagination pagination)
    {
        if(expression is null) throw new System.ArgumentNullException(nameof(expression));

        int pageIndex = new PagingPagination(pagination).PageNumber;
        int pageSize = new PagingPagination(pagination).PageSize;

        System.Linq.IQueryable<T0> query = GetSession().Query<T0>().Where(expression);

        int resultCount = query.Count();

        System.Collections.Generic.List<T0> pageResult = resultCount == 0
            ? null
            : query.Skip(pageIndex <= 1 ? 0 : (pageIndex - 1) * pageSize).Take(pageSize).ToList();

        return new Priravio.Collections.Pagination.PaginatedResult<T0>(pageIndex, pageSize,
                resultCount, pageResult);
    }

    /// <summary>
    /// 使用指定的查询关键字和条件，进行分页查询
    /// </summary>
    /// <param name="queryString">HQL 查询语段</param>
    /// <param name="pagination">分页查询条件</param>
    /// <returns>
    /// Priravio.Collections.Pagination.PaginatedResult&lt;T&gt;
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// </exception>
    /// <exception cref="T:NHibernate.HibernateException" />
    public Priravio.Collections.Pagination.PaginatedResult<T0> GetPage(string queryString, Priravio.Collections.Pagination.IPagination pagination) =>
        queryString is null
            ? throw new System.ArgumentNullException(nameof(queryString))
            : QueryPaginated(queryString, pagination);

    /// <summary>
    /// 使用指定的查询关键字和条件，进行分页查询
    /// </summary>
    /// <param name="hql">HQL 查询语段</param>
    /// <param name="pagination">分页查询条件 </param>
    /// <returns>
    /// Priravio.Collections.Pagination.PaginatedResult&lt;T&gt;
    /// </returns>
    /// <exception cref="T:NHibernate.HibernateException" />
    private Priravio.Collections.Pagination.PaginatedResult<T0> QueryPaginated(string hql, Priravio.Collections.Pagination.IPagination pagination)
    {
        int pageIndex = new PagingPagination(pagination).PageNumber;
        int pageSize = new PagingPagination(pagination).PageSize;

        if(pageIndex < 1) pageIndex = 1;

        int firstResult = (pageIndex - 1) * pageSize;
        global::NHibernate.IQuery count = CreateCountQuery(hql).SetFirstResult(0).SetMaxResults(1);
        long resultCount = count.FutureValue<long>().Value;

        if(resultCount == 0L)
            return new Priravio.Collections.Pagination.PaginatedResult<T0>(pageIndex, pageSize, (int)resultCount, null);

        global::NHibernate.IQuery query = GetSession().CreateQuery(hql).SetFirstResult(firstResult).SetMaxResults(pageSize);
        global::NHibernate.IFutureEnumerable<T0> result = query.Future<T0>();

        return result is null
            ? new Priravio.Collections.Pagination.PaginatedResult<T0>(pageIndex, pageSize, 0, null)
            : new Priravio.Collections.Pagination.PaginatedResult<T0>(pageIndex, pageSize, (int)resultCount, result is System.Collections.Generic.IList<T0> list0
                ? list0
                : result.ToList());
    }

    #endregion Query Method

    #region implement

    /// <summary>
    /// 无状态直接复制源对象的所有
    /// 属性内容到目标对象
    /// </summary>
    /// <param name="source"> 被复制的源对象 </param>
    /// <param name="target"> 复制的目标对象 </param>
    public void CopyProperties(T0 source, T0 target) => _classMetadata.SetPropertyValues(target, _classMetadata.GetPropertyValues(source));

    /// <summary>
    /// 更新与指定对象具有相同标识符的持久对象。 如果指定对象是暂时的，则保存它。
    /// </summary>
    /// <param name="entity"> 指定的目标对象 </param>
    /// <returns> <code>entity</code> 的持久化实例 </returns>
    public T0 Merge(T0 entity) => GetSession().Merge(_entityName, entity);

    /// <summary>
    /// 获取指定对象的标识
    /// </summary>
    /// <param name="entity"> 指定对象 </param>
    /// <returns> 指定对象的标识 </returns>
    public object GetIdentifier(T0 entity) => GetSession().GetIdentifier(entity);

    /// <summary>
    /// 手动将指定对象分配给指定的标识对象
    /// </summary>
    /// <param name="obj"> 指定分配标识对象 </param>
    /// <param name="id">
    /// 需要新分配的标识对象，注意，如果继续指向原来已经存在的标识，则会发生标识冲突
    /// </param>
    /// <exception cref="T:System.ArgumentNullException">
    ///     当参数 obj 为 null 时
    /// </exception>
    public void SetIdentifier(T0 obj, object id)
    {
        if(obj is null) throw new System.ArgumentNullException(nameof(obj));

        GetSession().GetSessionImplementation().GetEntityPersister(_entityName, obj).SetIdentifier(obj, id);
    }

    /// <summary>
    /// 强制一次将所有挂起的数据提交到持久化中心，这仅在使用显式flush模式时有效
    /// 更多信息可查看NHibernate.FlushMode
    /// </summary>
    public void Flush() => GetSession().Flush();

    #endregion implement

    #region 构造函数

    /// <summary>
    /// 静态构造函数
    /// </summary>
    static NHibernateDao()
    {
        NHibernateDao<T0>.s_entityType = TypeInfoCache<T0>.TargetType;
        NHibernateDao<T0>.s_properties = NHibernateDao<T0>.GetAccessibleProperties(NHibernateDao<T0>.s_entityType);
        NHibernateDao<T0>.s_orderByRegex =
            new System.Text.RegularExpressions.Regex("ORDER\\s+BY",
                System.Text.RegularExpressions.RegexOptions.Compiled |
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    #endregion 构造函数
}
