/*
 * Tailors Json.NET contracts for NHibernate-loaded object graphs. Proxy types are mapped to the
 * entity class they extend. Session, factory, configuration and similar infrastructure types map
 * to null. Proxy types and any type from NHibernate's own assembly are excluded, and some
 * reflection-heavy Assembly and Exception members are skipped by name.
 */
using System;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using NHibernate;
using NHibernate.Cfg;
using NHibernate.Context;
using NHibernate.Engine;
using NHibernate.Intercept;
using NHibernate.Proxy;
using NHibernate.Proxy.DynamicProxy;
using NHibernate.Type;

using IProxy = NHibernate.Proxy.DynamicProxy.IProxy;

namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

internal class JsonNetJsonIgnorePropertiesResolver : FilteringContractResolver
{
    #region Static Fields

    /// <summary>
    /// Filled once by the static constructor, so IsProxyMember can match names without calling
    /// reflection each time.
    /// </summary>
    private static readonly MemberInfo[] ProxyMembers;

    #endregion Static Fields

    #region Constructors

    static JsonNetJsonIgnorePropertiesResolver()
    {
        ProxyMembers = typeof(INHibernateProxy).GetMembers();
    }

    public JsonNetJsonIgnorePropertiesResolver()
    {
        // Infrastructure is tested first, so a type that is both infrastructure and proxy maps to
        // null. A proxy maps to BaseType, the entity class it subclasses, and any other type
        // passes through unchanged.
        TypeMappers.Add(type => IsInfrastructureType(type) ? null : IsProxyType(type) ? type.BaseType : type);

        TypeExclusions.Add(type => IsProxyType(type) || IsNHibernateAssemblyType(type));

        Ignore(typeof(Assembly), true, "DefinedTypes");
        Ignore(typeof(Assembly), true, "ExportedTypes");

        Ignore(typeof(Exception), true, "Assembly");
    }

    #endregion Constructors

    #region NonPublic Methods

    private static bool IsProxyType(Type type)
    {
        return typeof(ILazyInitializer).IsAssignableFrom(type)
            || typeof(INHibernateProxy).IsAssignableFrom(type)
            || typeof(ILazyPropertyInitializer).IsAssignableFrom(type)
            || typeof(IFieldInterceptorAccessor).IsAssignableFrom(type)
            || typeof(IProxy).IsAssignableFrom(type);
    }

    private static bool IsInterceptorsMember(MemberInfo member)
    {
        return member.Name == "__interceptors";
    }

    private static bool IsNHibernateAssemblyType(Type type)
    {
        // Matches any type whose assembly is the one defining INHibernateProxy.
        return typeof(INHibernateProxy).Assembly == type.Assembly;
    }

    private static bool IsInfrastructureType(Type type)
    {
        return typeof(ISession).IsAssignableFrom(type)
            || typeof(ISessionImplementor).IsAssignableFrom(type)
            || typeof(ISessionFactory).IsAssignableFrom(type)
            || typeof(ICurrentSessionContext).IsAssignableFrom(type)
            || typeof(DateTimeOffsetType).IsAssignableFrom(type)
            || typeof(Configuration).IsAssignableFrom(type);
    }

    private static bool HasJsonIgnore(MemberInfo member, Type type)
    {
        // For a proxy, the lookup goes to BaseType, where the entity's own attributes sit.
        MemberInfo[] members = typeof(INHibernateProxy).IsAssignableFrom(type)
            ? type.BaseType.GetMember(member.Name)
            : type.GetMember(member.Name);

        // Only the first member returned for the name is checked, so with overloads the rest are
        // ignored. A name with no match makes the index throw.
        return members[0].GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length != 0;
    }

    private static bool IsProxyMember(MemberInfo member)
    {
        // Matches by name alone, so an entity member sharing a name with an INHibernateProxy
        // member also counts.
        return Array.Exists(ProxyMembers, proxyMember => proxyMember.Name == member.Name);
    }

    #endregion NonPublic Methods
}
