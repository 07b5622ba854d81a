/*
 * Adjusts JSON serialization of NHibernate-backed objects by registering a type mapping, a type
 * exclusion and ignored reflection members with the base resolver in the constructor. The mapping
 * maps session and configuration types to null, replaces a proxy type with its base type, and
 * returns other types unchanged. Static helpers classify types by interface assignability or by
 * sharing the assembly that defines INHibernateProxy.
 */
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Engine;
using NHibernate.Intercept;
using NHibernate.Proxy;
using NHibernate.Proxy.DynamicProxy;
using Priravio.Core;
using System.Reflection;

namespace Priravio.Data
{
    /// <summary>
    /// nhibernate Json Proxy的序列化的
    /// </summary>
    internal class JsonProxyContractResolver : JsonDefaultContractResolver
    {
        /// <summary>
        /// Built once per process; IsProxyMember compares member names against this list.
        /// </summary>
        static readonly MemberInfo[] proxyMembers = typeof(INHibernateProxy).GetMembers();
        public JsonProxyContractResolver()
        {
            TypeMappings.Add(type =>
            {
                // The session check runs first, so a type that is both a session type and a proxy
                // maps to null rather than its base type.
                if (IsSessionType(type))
                {
                    return null;
                }
                if (IsProxyType(type))
                {
                    // Example: a generated proxy class deriving from an entity Order maps to
                    // Order.
                    return type.BaseType;
                }
                return type;
            });
            // Excludes proxy types and any type declared in NHibernate's own assembly.
            TypeExclusions.Add(type => IsProxyType(type) || IsProxyAssembly(type));
            // DefinedTypes and ExportedTypes enumerate every type in an assembly.
            this.IgnoreMember(typeof(Assembly), true, "DefinedTypes");
            this.IgnoreMember(typeof(Assembly), true, "ExportedTypes");
            this.IgnoreMember(typeof(System.Exception), true, "Assembly");
        }
        static bool IsProxyType(System.Type type)
        {
            // Implementing any one of these five lazy-loading or proxy interfaces marks the type
            // as a proxy.
            return typeof(ILazyInitializer).IsAssignableFrom(type)
                || typeof(INHibernateProxy).IsAssignableFrom(type)
                || typeof(ILazyPropertyInitializer).IsAssignableFrom(type)
                || typeof(IFieldInterceptorAccessor).IsAssignableFrom(type)
                || typeof(IProxy).IsAssignableFrom(type);
        }
        static bool Ignore(System.Reflection.MemberInfo member)
        {
            return member.Name == "__interceptors";
        }
        static bool IsProxyAssembly(System.Type type)
        {
            return typeof(INHibernateProxy).Assembly == type.Assembly;
        }
        static bool IsSessionType(System.Type type)
        {
            return typeof(ISession).IsAssignableFrom(type)
                || typeof(ISessionImplementor).IsAssignableFrom(type)
                || typeof(ISessionFactory).IsAssignableFrom(type)
                || typeof(global::NHibernate.Context.ICurrentSessionContext).IsAssignableFrom(type)
                || typeof(global::NHibernate.Type.DateTimeOffsetType).IsAssignableFrom(type)
                || typeof(Configuration).IsAssignableFrom(type);
        }

        /// <summary>
        /// 对应成员是否需要忽略，代理类型取其基类上的成员判断
        /// </summary>
        /// <param name="member">属性或公开的字段</param>
        /// <param name="type">成员所在的类型</param>
        /// <returns></returns>
        static bool IsJsonIgnored(MemberInfo member, System.Type type)
        {
            MemberInfo[] members;
            // For a proxy, the member is looked up on the base entity type, so JsonIgnore
            // attributes declared there are found.
            if (typeof(INHibernateProxy).IsAssignableFrom(type))
            {
                members = type.BaseType.GetMember(member.Name);
            }
            else
            {
                members = type.GetMember(member.Name);
            }
            // Takes only the first member with that name. A name with no match makes the array
            // empty and throws here.
            return members[0].GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length != 0;
        }
        /// <summary>
        /// 是否为代理接口上的成员
        /// </summary>
        /// <param name="member">成员</param>
        /// <returns></returns>
        static bool IsProxyMember(MemberInfo member)
        {
            return System.Array.Exists(proxyMembers, u => member.Name == u.Name);
        }
    }
}
