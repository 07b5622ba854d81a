using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Priravio.Collections.Pagination;

namespace Priravio.Data.EntityFramework;

/// <summary>
/// Implements <see cref="IRepository{TEntity}"/> by wrapping an
/// EF Core <see cref="DbSet{TEntity}"/> (write operations) and an
/// <see cref="IQueryable{TEntity}"/> (read operations).
/// </summary>
internal class EntityRepository<TEntity> : IEntityRepository<TEntity>,
                                           IRepository,
                                           IAsyncRepository,
                                           IAsyncRepository<TEntity>,
                                           IQueryableRepository<TEntity>,
                                           IRepository<TEntity> where TEntity : class
{
    /// <summary>
    /// Computed once per closed TEntity type and shared by every instance. It keeps public,
    /// non-indexer instance properties that have both a getter and a setter.
    /// </summary>
    private static readonly PropertyInfo[] writableProperties
            = typeof(TEntity).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                             .Where(property => property.GetIndexParameters().Length == 0
                                                && property.CanRead
                                                && property.CanWrite)
                             .ToArray();

    private readonly DbContext dbContext;
    private readonly DbSet<TEntity> dbSet;
    private readonly IEntityType entityType;
    private readonly IKey primaryKey;
    private readonly PropertyInfo[] identityProperties;
    private readonly PropertyInfo identityProperty;
    private readonly MethodInfo containsMethod;
    private readonly MethodInfo castMethod;
    private readonly MethodInfo toListMethod;
    private readonly PropertyInfo[] copyableProperties;
    private Func<IQueryable<TEntity>, IQueryable<TEntity>>? filter;

    protected IEntityType EntityType => entityType;

    protected IKey PrimaryKey => primaryKey;

    public EntityRepository(DbContext context)
    {
        dbContext = context ?? throw new ArgumentNullException(nameof(context));
        dbSet = dbContext.Set<TEntity>();

        entityType = dbContext.Model.FindEntityType(typeof(TEntity))
                ?? throw new InvalidOperationException(
                        $"Unable to locate EF Core metadata for entity type {typeof(TEntity).FullName}.");

        primaryKey = EntityType.FindPrimaryKey()
                 ?? throw new InvalidOperationException(
                         $"Entity type {typeof(TEntity).FullName} does not declare a primary key.");

        // Shadow key properties have no PropertyInfo and cause this to throw. Every key must map
        // to a CLR property.
        var pkProperties = PrimaryKey.Properties
                                     .Select(property => property.PropertyInfo ??
                                                         throw new InvalidOperationException(
                                                                 $"Primary key property '{property.Name}' on {typeof(TEntity).FullName} is not backed by a CLR property."))
                                     .ToArray();

        if (pkProperties.Length == 0)
            throw new InvalidOperationException(
                    $"Entity {typeof(TEntity).FullName} does not expose any primary key properties.");

        // Composite keys are rejected, so every later use of pkProperties[0] or identityProperty
        // refers to the single key.
        if (pkProperties.Length > 1)
            throw new NotSupportedException(
                    $"Entity {typeof(TEntity).FullName} has multi key, not supported.");

        identityProperties = pkProperties;
        identityProperty = pkProperties[0];
        // Key properties are excluded by name so that copying never changes the identity of the
        // target. This matters when the target is tracked.
        copyableProperties = writableProperties
                             .Where(property => pkProperties.All(key => key.Name != property.Name))
                             .ToArray();
        // These generic methods are closed over the key's CLR type, so identity lists become
        // typed. For an int key they are Contains<int>, Cast<int> and ToList<int>.
        containsMethod = RepositoryMethods.Contains.MakeGenericMethod(pkProperties[0].PropertyType);
        castMethod = RepositoryMethods.Cast.MakeGenericMethod(pkProperties[0].PropertyType);
        toListMethod = RepositoryMethods.ToList.MakeGenericMethod(pkProperties[0].PropertyType);
    }

    /// <summary>
    /// The CLR type of the entity managed by this repository.
    /// </summary>
    public Type EntityClrType => typeof(TEntity);

    /// <summary>
    /// Copies every writable non-key property from <paramref name="source"/> onto <paramref name="target"/>.
    /// </summary>
    public virtual void CopyProperties(TEntity source, TEntity target)
    {
        // Values are copied by reference. Any navigation or collection property on source ends up
        // shared with target.
        ArgumentNullException.ThrowIfNull(source, nameof(source));
        ArgumentNullException.ThrowIfNull(target, nameof(target));

        var properties = copyableProperties;

        for (int index = 0; index < properties.Length; index++)
        {
            var property = properties[index];
            var value = property.GetValue(source);
            property.SetValue(target, value);
        }
    }

    /// <summary>
    /// batch-delete entities.
    /// </summary>
    /// <param name="collection">entities which to delete</param>
    public virtual void Remove(IEnumerable<TEntity> collection)
    {
        if (collection is null)
            throw new ArgumentNullException(nameof(collection));

        dbSet.RemoveRange(collection);
    }

    /// <summary>
    /// Delete an entity.
    /// </summary>
    /// <param name="obj">entity which to delete.</param>
    public virtual void Remove(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        dbSet.Remove(obj);
    }

    /// <summary>
    /// Batch-delete all entities that match specified filter.
    /// </summary>
    /// <param name="predicate">the specified <see cref="Expression{TDelegate}"/></param>
    public virtual int Remove(Expression<Func<TEntity, bool>> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        // ExecuteDelete sends one DELETE immediately, without Commit. It bypasses the change
        // tracker, so tracked instances of the deleted rows keep their state. It runs against
        // dbSet, so the current filter does not apply.
        return dbSet.Where(predicate)
                    .ExecuteDelete();
    }

    /// <summary>
    /// Mark an entity as deleted.
    /// </summary>
    /// <param name="obj">entity which to delete.</param>
    public virtual void Delete(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        // Setting the state also begins tracking a detached entity, so that it is deleted on
        // Commit.
        dbContext.Entry(obj).State = EntityState.Deleted;
    }

    /// <summary>
    /// Calls <see cref="DbContext.SaveChanges()"/> on the underlying context, which
    /// flushes all pending INSERT/UPDATE/DELETE statements in one batch.
    /// </summary>
    public virtual void Commit()
        => dbContext.SaveChanges();

    /// <summary>
    /// Find an entity by its primary key.
    /// </summary>
    /// <param name="id">a specified identifier</param>
    /// <exception cref="EntityNotFoundException"><paramref name="id"/> does not exist.</exception>
    public virtual TEntity GetById(object id)
    {
        return Get(id)
            ?? throw new EntityNotFoundException(id, EntityClrType, $"Entity '{typeof(TEntity).Name}' with identifier '{id}' was not found.");
    }

    /// <summary>
    /// Find an entity and copy its non-key properties onto <paramref name="obj"/>.
    /// </summary>
    /// <param name="id">a specified identifier.</param>
    /// <param name="obj">the object which receives the stored values.</param>
    public virtual TEntity SoftUpdate(object id, TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        var find = GetById(id);
        // Values flow from the stored entity onto obj, and obj's key is left unchanged. obj is not
        // attached by this call.
        CopyProperties(find, obj);
        return obj;
    }

    public virtual TEntity Reload(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        // Overwrites obj's current values with the database values, discarding unsaved changes to
        // it.
        dbContext.Entry(obj).Reload();
        return obj;
    }

    /// <summary>
    /// Merges <paramref name="item"/> into the tracked or stored entity with the same key;
    /// when there is none, a detached item is attached as modified.
    /// </summary>
    public virtual TEntity Sync(TEntity item)
    {
        // The tracked instance is checked first, so a second instance with the same key is never
        // attached alongside it. The tracked instance receives item's values and is returned in
        // place of item.
        var keyValues = GetKeyValues(item);
        if (TryGetSavedItem(keyValues, out var trackedItem))
        {
            CopyProperties(item, trackedItem);
            return trackedItem;
        }

        // Find runs only when the key is non-default. An item with a default key skips straight to
        // being attached.
        var savedItem = HasIdentity(item) ? dbSet.Find(keyValues) : null;
        if (savedItem is not null)
        {
            CopyProperties(item, savedItem);
            return savedItem;
        }

        var entry = dbContext.Entry(item);
        // Only a detached item is attached and marked Modified. An item the context already tracks
        // keeps its current state.
        if (entry.State == EntityState.Detached)
        {
            dbSet.Attach(item);
            entry.State = EntityState.Modified;
        }

        return item;
    }

    public object GetIdentity(TEntity obj)
    {
        return identityProperty.GetValue(obj)!;
    }

    public void SetIdentity(TEntity obj, object value)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        identityProperty.SetValue(obj, value);
    }

    /// <summary>
    /// Batch-create entities.
    /// </summary>
    public virtual void Add(IEnumerable<TEntity> collection)
    {
        dbSet.AddRange(collection);
    }

    /// <summary>
    /// Create an entity.
    /// </summary>
    /// <param name="obj">entity which to create.</param>
    /// <returns>the identifier of the entity.</returns>
    public virtual object Add(TEntity obj)
    {
        // For store-generated keys, EF Core may assign a temporary key value here. The returned
        // identity may then be temporary until the changes are saved.
        dbSet.Add(obj);

        return GetIdentity(obj);
    }

    /// <summary>
    /// Update the entity when its identifier is set, otherwise create it.
    /// </summary>
    /// <param name="obj">an entity.</param>
    public virtual void AddOrUpdate(TEntity obj)
    {
        // A default key means insert, for example Id 0. Any other key means Update, which marks
        // every property modified, for example Id 5.
        if (HasIdentity(obj))
            dbSet.Update(obj);
        else
            dbSet.Add(obj);
    }

    /// <summary>
    /// batch-update entities.
    /// </summary>
    /// <param name="collection">entities which to batch update</param>
    public virtual void Update(IEnumerable<TEntity> collection)
    {
        dbSet.UpdateRange(collection);
    }

    /// <summary>
    /// Update an Entity.
    /// </summary>
    /// <param name="obj">an entity which to update.</param>
    public virtual void Update(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        dbSet.Update(obj);
    }

    public virtual Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        // First throws InvalidOperationException when nothing matches. Use FindOrDefaultAsync to
        // get null instead.
        return GetEntities().FirstAsync(predicate);
    }

    /// <summary>
    /// Find an entity.
    /// </summary>
    /// <param name="id">a specified identifier.</param>
    /// <exception cref="EntityNotFoundException"><paramref name="id"/> does not exist.</exception>
    public virtual async Task<TEntity> GetByIdAsync(object id)
    {
        var result = await FindByIdAsync(id);

        if (result is null)
            throw CreateEntityNotFoundException(id);

        return result;
    }

    public virtual TEntity? FindOrDefault(Expression<Func<TEntity, bool>> predicate)
    {
        return GetEntities().FirstOrDefault(predicate);
    }

    public virtual Task<TEntity?> FindOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
    {
        return GetEntities().FirstOrDefaultAsync(predicate);
    }

    public virtual async Task<TEntity?> FindByIdAsync(object id)
    {
        return await dbSet.FindAsync(id);
    }

    public virtual Task CommitAsync()
    {
        return dbContext.SaveChangesAsync();
    }

    public virtual async Task<TEntity> GetAsync(object id)
    {
        return await GetByIdAsync(id);
    }

    /// <summary>
    /// Find an entity and copy its non-key properties onto <paramref name="obj"/>.
    /// </summary>
    /// <param name="id">a specified identifier.</param>
    /// <param name="obj">the object which receives the stored values.</param>
    public async Task<TEntity> SoftUpdateAsync(object id, TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        var find = await GetAsync(id);
        CopyProperties(find, obj);
        return obj;
    }

    public virtual void Attach(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        // Begins tracking obj as Unchanged, so nothing is written for it unless it is later
        // modified.
        dbContext.Entry(obj).State = EntityState.Unchanged;
    }

    /// <summary>
    /// batch-create entities.
    /// </summary>
    /// <param name="collection">entities.</param>
    public virtual Task AddAsync(IEnumerable<TEntity> collection)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));

        return dbSet.AddRangeAsync(collection, CancellationToken.None);
    }

    /// <summary>
    /// Create an entity.
    /// </summary>
    /// <param name="obj">An entity which to create.</param>
    /// <returns>the identifier of the entity.</returns>
    public virtual async Task<object> AddAsync(TEntity obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        await dbSet.AddAsync(obj);
        return GetIdentity(obj);
    }

    /// <summary>
    /// batch-update entities.
    /// </summary>
    /// <param name="collection">entities which to batch update</param>
    public virtual Task UpdateAsync(IEnumerable<TEntity> collection)
    {
        // Marking entities for update is synchronous. The returned task is already complete and
        // nothing is written until Commit.
        Update(collection);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Update an Entity.
    /// </summary>
    /// <param name="obj">an entity which to update.</param>
    public virtual Task UpdateAsync(TEntity obj)
    {
        Update(obj);
        return Task.CompletedTask;
    }

    public virtual Task AddOrUpdateAsync(TEntity obj)
    {
        AddOrUpdate(obj);
        return Task.CompletedTask;
    }

    /// <summary>
    /// delete an entity.
    /// </summary>
    /// <param name="obj">an entity which to delete.</param>
    public virtual Task RemoveAsync(TEntity obj)
    {
        Remove(obj);
        return Task.CompletedTask;
    }

    /// <summary>
    /// batch-delete entities.
    /// </summary>
    /// <param name="collection">entities which to delete.</param>
    public virtual Task RemoveAsync(IEnumerable<TEntity> collection)
    {
        Remove(collection);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Count all entities.
    /// </summary>
    public virtual int CountAll()
    {
        // Counts use dbSet directly, so the current filter does not apply. The same holds for
        // Count(predicate) and Exists(predicate).
        return dbSet.Count();
    }

    /// <summary>
    /// Count the entities matching the predicate.
    /// </summary>
    /// <param name="predicate">expression.</param>
    public virtual int CountAll(Expression<Func<TEntity, bool>> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        return dbSet.Count(predicate);
    }

    /// <summary>
    /// Determine whether subject entity exists.
    /// </summary>
    /// <param name="id">a specified identifier</param>
    public virtual bool Exists(object id)
    {
        ArgumentNullException.ThrowIfNull(id, nameof(id));

        // Find checks tracked entities before querying. A tracked entity that has not been saved
        // yet counts as existing.
        return dbSet.Find(id) is not null;
    }

    /// <summary>
    /// Determine whether subject entity exists.
    /// </summary>
    /// <param name="predicate">expression.</param>
    public virtual bool Exists(Expression<Func<TEntity, bool>> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        return dbSet.Any(predicate);
    }

    /// <summary>
    /// Find an entity with an expression.
    /// </summary>
    /// <param name="predicate">the specified <see cref="Expression{TDelegate}"/></param>
    public virtual TEntity Find(Expression<Func<TEntity, bool>> predicate)
    {
        return GetEntities().First(predicate);
    }

    /// <summary>
    /// Find an entity by its primary key.
    /// </summary>
    /// <exception cref="EntityNotFoundException"><paramref name="id"/> does not exist.</exception>
    public virtual TEntity Get(object id)
    {
        ArgumentNullException.ThrowIfNull(id, nameof(id));

        return dbSet.Find(id)
            ?? throw CreateEntityNotFoundException(id);
    }

    private EntityNotFoundException CreateEntityNotFoundException(object id)
    {
        return new EntityNotFoundException(id, EntityClrType, (string?)null);
    }

    /// <summary>
    /// Return the list of subject entity.
    /// </summary>
    public virtual IList<TEntity> GetAll()
    {
        return GetEntities().ToList();
    }

    public virtual async Task<IList<TEntity>> GetAllAsync()
    {
        return await GetEntities().ToListAsync();
    }

    public virtual IList<TEntity> GetAll(IEnumerable identities)
    {
        return GetEntities(identities).ToList();
    }

    public virtual async Task<IList<TEntity>> GetAllAsync(IEnumerable identities)
    {
        return await GetEntities(identities).ToListAsync();
    }

    /// <summary>
    /// Return a subset of the entity's list.
    /// </summary>
    /// <param name="skipCount">a negative value is treated as 0.</param>
    /// <param name="takeCount">an empty list is returned when not greater than 0.</param>
    public virtual IList<TEntity> GetAll(int skipCount, int takeCount)
    {
        // A negative skip is clamped to 0. A non-positive take returns an empty list without
        // querying.
        if (skipCount < 0)
            skipCount = 0;

        if (takeCount <= 0)
            return [];

        return [.. GetEntities().Skip(skipCount).Take(takeCount)];
    }

    /// <summary>
    /// Return a subset of the entity's list with expression.
    /// </summary>
    /// <param name="predicate">the specified <see cref="Expression{TDelegate}"/></param>
    public virtual IList<TEntity> GetAll(Expression<Func<TEntity, bool>> predicate)
    {
        return [.. GetEntities().Where(predicate)];
    }

    public virtual Task<List<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        return GetEntities().Where(predicate).ToListAsync();
    }

    /// <summary>
    /// Return the subset of the entity with pagination.
    /// </summary>
    /// <param name="pagination">See <see cref="IPagination"/></param>
    public virtual PaginatedResult<TEntity> GetAll(IPagination pagination)
    {
        ArgumentNullException.ThrowIfNull(pagination, nameof(pagination));
        return GetAll(GetEntities().AsQueryable(), pagination);
    }

    /// <summary>
    /// Return the subset of the entity with pagination and expression.
    /// </summary>
    /// <param name="predicate">the specified <see cref="Expression{TDelegate}"/></param>
    /// <param name="pagination">See <see cref="IPagination"/></param>
    public virtual PaginatedResult<TEntity> GetAll(Expression<Func<TEntity, bool>> predicate,
        IPagination pagination)
    {
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        ArgumentNullException.ThrowIfNull(pagination, nameof(pagination));

        return GetAll(GetEntities().Where(predicate), pagination);
    }

    /// <summary>
    /// Return the entities, narrowed by the current filter if one is set.
    /// </summary>
    public virtual IQueryable<TEntity> GetEntities()
    {
        if (filter is null)
            return dbSet;

        return filter(dbSet);
    }

    /// <summary>
    /// Set a filter applied to the entities until the returned object is disposed.
    /// </summary>
    public IDisposable Filter(Func<IQueryable<TEntity>, IQueryable<TEntity>> filter)
    {
        var oldFilter = this.filter;
        // This replaces the outer filter rather than composing with it. Disposing restores the
        // filter that was current when this one was set, so nested scopes must be disposed in
        // reverse order. The filter is instance state and affects every caller of this repository.
        this.filter = filter;
        return new DisposeAction(() =>
        {
            this.filter = oldFilter;
        });
    }

    /// <summary>
    /// Return the entity or entity's collection
    /// </summary>
    public virtual IQueryable<TEntity> Query()
    {
        return GetEntities();
    }

    /// <summary>
    /// Return the entities matching the predicate.
    /// </summary>
    public virtual IQueryable<TEntity> Query(Expression<Func<TEntity, bool>> predicate)
    {
        return GetEntities()
                    .Where(predicate);
    }

    public Task LoadCollection<TProperty>(TEntity obj, Expression<Func<TEntity, IEnumerable<TProperty>>> collection)
        where TProperty : class
    {
        return dbContext.Entry(obj)
                        .Collection(collection)
                        .LoadAsync();
    }

    public Task LoadReference<TProperty>(TEntity obj, Expression<Func<TEntity, TProperty?>> reference)
        where TProperty : class
    {
        return dbContext.Entry(obj)
                        .Reference(reference)
                        .LoadAsync();
    }

    public virtual int RemoveAll(object id)
    {
        var expr = CreateIdentityGetter(id);

        // As with the predicate overload, this runs immediately against dbSet and ignores the
        // filter.
        return dbSet.Where(expr)
                    .ExecuteDelete();
    }

    public virtual int RemoveAll(IEnumerable identities)
    {
        // Unlike RemoveAll(object), this goes through GetEntities, so the current filter narrows
        // what is deleted.
        return GetEntities(identities)
              .ExecuteDelete();
    }

    private PaginatedResult<TEntity> GetAll(IQueryable<TEntity> queryable, IPagination pagination)
    {
        // The pagination must also implement IHasTakeCount, or this cast throws
        // InvalidCastException.
        int takeCount = ((IHasTakeCount)pagination).TakeCount;
        // Examples: TakeCount 0 with MaxTakeCount 50 gives 50. TakeCount 200 with MaxTakeCount 50
        // gives 50. Both 0 gives 1 below.
        int take = takeCount > 0 ? takeCount : pagination.MaxTakeCount;

        if (pagination.MaxTakeCount > 0 && take > pagination.MaxTakeCount)
            take = pagination.MaxTakeCount;

        if (take <= 0)
            take = 1;

        // The total is a separate query over the whole filtered set and ignores skip and take. It
        // can differ from the page if data changes between the two queries.
        int total = queryable.Count();
        // A negative SkipCount is treated as 0.
        List<TEntity> items = [.. queryable.Skip(Math.Max(0, ((IHasSkipCount)pagination).SkipCount))
                                           .Take(take)];

        return new PaginatedResult<TEntity>(pagination, total, items);
    }

    private Expression<Func<TEntity, bool>> CreateIdentityGetter(object id)
    {
        var parameter = Expression.Parameter(typeof(TEntity), "entity");
        var member = Expression.Property(parameter, identityProperty);
        // id's runtime type must be assignable to the key type, or Expression.Constant throws
        // ArgumentException. For example, a boxed long for an int key fails.
        var constant = Expression.Constant(id, member.Type);

        return Expression.Lambda<Func<TEntity, bool>>(
                Expression.Equal(member, constant),
                parameter);
    }

    private IQueryable<TEntity> GetEntities(IEnumerable identities)
    {
        ArgumentNullException.ThrowIfNull(identities, nameof(identities));

        // The identities become a List<TKey> constant, so Contains can be translated to an IN
        // list. An empty sequence matches nothing.
        var array = CreateCastMethodArgument(identities);
        var parameter = Expression.Parameter(typeof(TEntity), "entity");
        var memberExpression = Expression.Property(parameter, identityProperty);
        var expression = Expression.Lambda<Func<TEntity, bool>>(Expression.Call(
                                                                        containsMethod,
                                                                        Expression.Constant(array),
                                                                        memberExpression),
                                                                parameter);
        return GetEntities().Where(expression);
    }

    private object CreateCastMethodArgument(IEnumerable identities)
    {
        // Cast is lazy, so a mismatched element type only fails inside the ToList call. Reflection
        // wraps that failure in TargetInvocationException.
        var value = castMethod.Invoke(null, [identities]);
        return toListMethod.Invoke(null, [value])!;
    }

    private object?[] GetKeyValues(TEntity item)
    {
        var keyValues = new object?[identityProperties.Length];
        for (int i = 0; i < identityProperties.Length; i++)
        {
            keyValues[i] = identityProperties[i].GetValue(item);
        }
        return keyValues;
    }

    private bool HasIdentity(TEntity item)
    {
        var keyValues = GetKeyValues(item);
        for (int i = 0; i < keyValues.Length; i++)
        {
            if (IsDefaultValue(keyValues[i], identityProperties[i].PropertyType))
                return false;
        }
        return true;
    }

    private static bool IsDefaultValue(object? value, Type type)
    {
        // For a value type, "default" means equal to its zero instance, for example 0 or
        // Guid.Empty. For a reference type, only null counts.
        var valueType = Nullable.GetUnderlyingType(type) ?? type;
        if (valueType.IsValueType)
            return Equals(value, Activator.CreateInstance(valueType));

        return value is null;
    }

    private bool TryGetSavedItem(object?[] values, [NotNullWhen(true)] out TEntity? item)
    {
        // This is a linear scan over every tracked TEntity. It compares current key values with
        // object.Equals, so a boxed value matches only a value of the same type.
        var entries = dbContext.ChangeTracker.Entries<TEntity>();
        foreach (var entry in entries)
        {
            bool exists = true;
            for (int i = 0; i < identityProperties.Length; i++)
            {
                if (!Equals(entry.Property(identityProperties[i].Name).CurrentValue, values[i]))
                {
                    exists = false;
                    break;
                }
            }
            if (exists)
            {
                item = entry.Entity;
                return true;
            }
        }
        item = null;
        return false;
    }
}
