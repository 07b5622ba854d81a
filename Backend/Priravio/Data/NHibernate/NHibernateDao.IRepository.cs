using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using NHibernate;
using NHibernate.Linq;

namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>
/// <see cref="IRepository{T}"/>、<see cref="IReadRepository{T}"/> 与 <see cref="ISessionAccessor"/> 的实现：
/// 交给本类型中已有的 DAO 操作，没有对应操作的直接在当前会话上完成
/// </summary>
internal partial class NHibernateDao<T0>
{
    #region ISessionAccessor

    /// <summary>当前作用域的 NHibernate 会话</summary>
    public ISession Session => GetSession();

    /// <summary>提供会话的接口</summary>
    public INHibernateDataContext Context => GetDataContext();

    /// <summary>会话工厂</summary>
    public ISessionFactory SessionFactory => GetSessionFactory();

    #endregion ISessionAccessor

    #region IRepository

    /// <summary>所操作的实体类型</summary>
    public System.Type EntityType => GetEntityType();

    /// <summary>将数据库返回的标量值转换为整数（空值为 0）</summary>
    public int GetInt(object scalarObject) =>
        scalarObject is null || scalarObject is System.DBNull ? 0 : System.Convert.ToInt32(scalarObject, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>依次执行 HQL 更新/删除语句，返回受影响的总行数</summary>
    public int Execute(IEnumerable items)
    {
        if(items is null) return 0;

        ISession session = GetSession();
        int affected = 0;

        foreach(object item in items)
        {
            if(item is string hql && hql.Length > 0)
                affected += session.CreateQuery(hql).ExecuteUpdate();
        }

        return affected;
    }

    /// <summary>丢弃缓存的会话包装器，下次使用时按当前会话重新创建；返回被丢弃的数量</summary>
    public int Reset()
    {
        int count = _sessionWrapper is null ? 0 : 1;
        _sessionWrapper = null;
        return count;
    }

    #endregion IRepository

    #region IReadRepository<T0>

    public bool Exists(object scalarKeyValue) => ExistsById(scalarKeyValue);

    public int Count(Expression<System.Func<T0, bool>> whereClause) => CountWhere(whereClause);

    public bool Exists(Expression<System.Func<T0, bool>> whereClause) => ExistsWhere(whereClause);

    public T0 FirstOrDefault(Expression<System.Func<T0, bool>> whereClause) => GetSession().Query<T0>().Where(whereClause).FirstOrDefault();

    public Task<T0> FirstOrDefaultAsync(Expression<System.Func<T0, bool>> whereClause) => GetSession().Query<T0>().Where(whereClause).FirstOrDefaultAsync();

    public Task<T0> GetAsync(object key) => GetByIdAsync(key);

    public Task<T0> SingleOrDefaultAsync(Expression<System.Func<T0, bool>> whereClause) => QuerySingleOrDefaultAsync(whereClause);

    public Task<T0> FindAsync(object key) => GetByIdAsync(key);

    public T0 Find(object key) => GetById(key);

    public Task<List<T0>> ReadAllAsync(Expression<System.Func<T0, bool>> whereClause) => ListAsync(whereClause);

    public Task<IList<T0>> ReadAllAsync(IEnumerable scalarKeyValues) => GetByIdsAsync(scalarKeyValues);

    public Task<IList<T0>> ReadAllAsync() => ListAllAsync();

    public IQueryable<T0> All() => QueryAll();

    public IQueryable<T0> Query() => GetQueryable();

    public IQueryable<T0> Where(Expression<System.Func<T0, bool>> whereClause) => QueryWhere(whereClause);

    #endregion IReadRepository<T0>

    #region IRepository<T0>

    /// <summary>将 <paramref name="item"/> 的属性值写入 <paramref name="original"/> 并保存</summary>
    public void Update(T0 item, T0 original)
    {
        CopyProperties(item, original);
        SaveOrUpdate(original);
    }

    public void DeleteRange(IEnumerable<T0> items) => DeleteEntities(items);

    public void Delete(T0 item) => DeleteEntity(item);

    /// <summary>将游离的实例重新关联到当前会话（不更新）</summary>
    public void Attach(T0 item) => GetSession().Lock(_entityName, item, LockMode.None);

    /// <summary>删除该类型的全部实体</summary>
    public void DeleteAll() => GetSession().Delete(_fromHql);

    public T0 DeleteByKey(object key)
    {
        T0 entity = GetById(key);
        if(entity is not null)
            DeleteEntity(entity);
        return entity;
    }

    public T0 UpdateByKey(object key, T0 values)
    {
        T0 entity = GetById(key);
        if(entity is not null)
            CopyProperties(values, entity);
        return entity;
    }

    public T0 Save(T0 item)
    {
        SaveOrUpdate(item);
        return item;
    }

    public T0 Refresh(T0 item) => RefreshEntity(item);

    public object Insert(T0 item) => SaveEntity(item);

    public void SetKey(T0 item, object key) => SetIdentifier(item, key);

    public void InsertRange(IEnumerable<T0> items) => SaveEntities(items);

    /// <summary>保存或更新，返回实例的标识</summary>
    public object Upsert(T0 item)
    {
        SaveOrUpdate(item);
        return GetIdentifier(item);
    }

    public void Update(T0 item) => UpdateEntity(item);

    public void UpdateRange(IEnumerable<T0> items) => UpdateEntities(items);

    /// <summary>让当前会话跟踪该实例：游离的实例重新关联并在刷新时更新</summary>
    public void Track(T0 item)
    {
        ISession session = GetSession();
        if(!session.Contains(item))
            session.Update(_entityName, item);
    }

    public Task DeleteAllAsync() => GetSession().DeleteAsync(_fromHql);

    public async Task<T0> DeleteByKeyAsync(object key)
    {
        T0 entity = await GetByIdAsync(key);
        if(entity is not null)
            await DeleteEntityAsync(entity);
        return entity;
    }

    public async Task<T0> UpdateByKeyAsync(object key, T0 values)
    {
        T0 entity = await GetByIdAsync(key);
        if(entity is not null)
            CopyProperties(values, entity);
        return entity;
    }

    /// <summary>标记删除：在会话刷新时删除</summary>
    public void MarkDeleted(T0 item) => DeleteEntity(item);

    public Task DeleteRangeAsync(IEnumerable<T0> items) => DeleteEntitiesAsync(items);

    public Task<object> InsertAsync(T0 item) => SaveEntityAsync(item);

    public Task InsertRangeAsync(IEnumerable<T0> items) => SaveEntitiesAsync(items);

    public Task UpdateAsync(T0 item) => UpdateEntityAsync(item);

    public Task DeleteAsync(T0 item) => DeleteEntityAsync(item);

    public Task SaveAsync(T0 item) => SaveOrUpdateAsync(item);

    public Task UpdateRangeAsync(IEnumerable<T0> items) => UpdateEntitiesAsync(items);

    #endregion IRepository<T0>

    /// <summary>把文本形式的标识转换为标识列的类型（用于按文本标识删除）</summary>
    private static bool TryConvertId(System.Type idType, string text, ref object id)
    {
        System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(idType);
        if(!converter.CanConvertFrom(typeof(string)))
            return false;

        try
        {
            id = converter.ConvertFromInvariantString(text);
            return id is not null;
        }
        catch(System.Exception ex) when(ex is System.FormatException || ex is System.NotSupportedException || ex is System.ArgumentException)
        {
            return false;
        }
    }
}
