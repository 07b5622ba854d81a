using NHibernate;
using Priravio.Data;

internal static class RepositorySessionExtensions{
    public static ISession GetSession<TEntity>(this IRepository<TEntity> repository) where TEntity : class{
        ISession session=default;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        session=((ISessionAccessor) repository).Session;
        return session;
    }
    public static ISessionFactory GetSessionFactory<TEntity>(this IRepository<TEntity> repository) where TEntity : class{
        ISessionFactory sessionFactory=default;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        sessionFactory=((ISessionAccessor) repository).SessionFactory;
        return sessionFactory;
    }
    public static TEntity AttachOrUpdate<TEntity>(this IRepository<TEntity> repository,object id,TEntity entity) where TEntity : class{
        TEntity result=default;
        ISessionAccessor source;
        ISession session;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        if(id == null){
            throw new System.ArgumentNullException("id");
        }
        source=(ISessionAccessor) repository;
        session=source.Session;
        if(session.Contains(entity)){
            result=entity;
        }else{
            try{
                result=repository.Save(entity);
            }catch(NonUniqueObjectException){
                // An exception will be thrown if the value of the
                // Id differs from a value already associated with
                // the Session-- NHibernate does not allow changes
                // to Id values.  Therefore, we will return the
                // currently cached object.
                result= repository.Find(id);
            }
        }
        return result;
    }
}
