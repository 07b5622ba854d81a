using NHibernate;

internal static class RepositorySessionExtensions{
    public static ISession GetSession<TEntity>(this gh_eval_ack<TEntity> repository) where TEntity : class{
        ISession session=default;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        session=((gh_eval_bkh) repository).eval_ut();
        return session;
    }
    public static ISessionFactory GetSessionFactory<TEntity>(this gh_eval_ack<TEntity> repository) where TEntity : class{
        ISessionFactory sessionFactory=default;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        sessionFactory=((gh_eval_bkh) repository).eval_uv();
        return sessionFactory;
    }
    public static TEntity AttachOrUpdate<TEntity>(this gh_eval_ack<TEntity> repository,object id,TEntity entity) where TEntity : class{
        TEntity result=default;
        gh_eval_bkh source;
        ISession session;
        if(repository == null){
            throw new System.ArgumentNullException("repository");
        }
        if(id == null){
            throw new System.ArgumentNullException("id");
        }
        source=(gh_eval_bkh) repository;
        session=source.eval_ut();
        if(session.Contains(entity)){
            result=entity;
        }else{
            try{
                result=repository.qw(id,entity);
            }catch(NonUniqueObjectException){
                // An exception will be thrown if the value of the
                // Id differs from a value already associated with
                // the Session-- NHibernate does not allow changes
                // to Id values.  Therefore, we will return the
                // currently cached object.
                result=((gh_eval_aco<TEntity>) repository).rp(id);
            }
        }
        return result;
    }
}
