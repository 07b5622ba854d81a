using NHibernate.Intercept;
using NHibernate.Proxy;
using NHibernate.Proxy.DynamicProxy;

internal static class ProxyTypeResolver{
    /// <summary>
    /// Resolves the entity class behind a proxy. A null entity passes both proxy checks and throws
    /// NullReferenceException at entity.GetType().
    /// </summary>
    public static System.Type GetUnproxiedType(object entity){
        DefaultDynamicLazyFieldInterceptor interceptor=default;
        bool hasInterceptor=default, hasMappedClass=default;
        System.Type type=default;
        bool isNHibernateProxy=default;
        bool isProxy;
        isProxy=entity is IProxy;
        if(isProxy){
            // This seems to be a hack to overcome an oversight
            // in NHibernate, which returns the current class
            // type rather than the actual proxied type. But it
            // uses the actual type when the field interceptor
            // doesn't exist, which is true for "valid" proxies
            // AFAIK.
            interceptor=((IProxy) entity).Interceptor as DefaultDynamicLazyFieldInterceptor;
            hasInterceptor=interceptor != null;
            if(hasInterceptor){
                // don't know why ".FieldInterceptor" is wrapped in another
                // field interceptor -- seems redundant.. it wasn't like this
                // until v4.
                if(interceptor.FieldInterceptor != null){
                    hasMappedClass=interceptor.FieldInterceptor.MappedClass != null;
                }else{
                    hasMappedClass=false;
                }
                if(hasMappedClass){
                    type=interceptor.FieldInterceptor.MappedClass;
                }else{
                    // Without a mapped class, fall back to the base type of the generated proxy
                    // class, one level up.
                    type=entity.GetType().BaseType;
                }
            }else{
                type=entity.GetType().BaseType;
            }
        }else{      // not a proxy.
            isNHibernateProxy=entity is INHibernateProxy;
            if(isNHibernateProxy){      // Other non-spec proxies
                // The lazy initializer holds the persistent class here, because GetType() would
                // give the proxy's own type.
                type=((INHibernateProxy) entity).HibernateLazyInitializer.PersistentClass;
            }else{
                type=entity.GetType();
            }
        }
        return type;
    }
}
