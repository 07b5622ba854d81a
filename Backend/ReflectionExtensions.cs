/*
 * Extension methods for reflection: type tests, assembly-qualified names with version details
 * stripped, property gathering across the inheritance chain, shallow property copying, single or
 * multiple attribute lookup, and stack-trace preservation through a non-public Exception method.
 * The public copy methods all end in the private CopyProperties, which walks the target's
 * properties and reads same-named, same-typed ones from the source. Generic copy overloads take
 * their property arrays from TypeInfoCache, while object-typed calls reflect on the runtime types
 * on every call. A compiled regex, the looked-up MethodInfo and the IEnumerable type sit in static
 * fields set once at type initialization and shared by every call.
 */
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

// ReSharper disable InconsistentNaming
// ReSharper disable BuiltInTypeReferenceStyle
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantUsingDirective.Global
// ReSharper disable once CheckNamespace

/// <summary>
///     特性扩展
/// </summary>
#pragma warning disable IDE0040
internal static class ReflectionExtensions
#pragma warning restore IDE0040
{
    #region * *ForJson

    /// <summary>
    ///     删除JSON反序列化后字符串中的程序集版本、文化和公钥标记信息
    /// </summary>
    private static readonly Regex AssemblyInfoRegex =
        new Regex(",\\sVersion=\\w+[.]\\d+[.]\\w+[.]\\w+,\\sCulture=\\w*,\\sPublicKeyToken=\\w*", RegexOptions.Compiled);

    /// <summary>
    ///     InternalPreserveStackTrace
    /// </summary>
    [NonSerialized] private static readonly MethodInfo PreserveStackTraceMethod =
        typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    ///     IEnumerable类型
    /// </summary>
    private static Type EnumerableType = typeof(IEnumerable);
    #endregion

    #region * *Type

    /// <summary>
    ///     判断类型是否可空
    /// </summary>
    /// <param name="type"></param>
    /// <returns>如果是返回true，反之返回false</returns>
    /// <date>2017-03-15 20:06:37</date>
    public static bool IsNullable(this Type type)
    {
        // Int32? gives true and Int32 gives false; the open definition typeof(Nullable<>) also
        // gives true, because its generic type definition is itself.
        return type.IsGenericTypeOf(typeof(Nullable<>));
    }

    /// <summary>
    ///     判断类型是否实现了泛型父类
    /// </summary>
    /// <param name="type">需判断的类型</param>
    /// <param name="genericType">泛型父类</param>
    /// <returns>bool</returns>
    /// <date>2018-07-10 22:23:16</date>
    public static bool IsGenericTypeOf(this Type type, Type genericType)
    {
        // genericType must be an open definition such as typeof(List<>): a closed type like
        // List<int> never equals a definition. Only the type itself is checked, not its base types
        // or interfaces.
        return type.IsGenericType && type.GetGenericTypeDefinition() == genericType;
    }

    /// <summary>
    ///     获取类型的包括程序集的全名
    /// </summary>
    /// <param name="type">目标类型</param>
    /// <returns><see cref="Type.FullName" />加上<see
    ///     cref="Type.Assembly" />的名称</returns>
    /// <date>2016-01-30 14:50:29</date>
    public static string GetFullNameWithAssembly(this Type type)
    {
        // The assembly part is the simple name only, with no version, culture or key. For a closed
        // generic type, FullName still embeds assembly-qualified type arguments, which is why
        // GetFullNameWithoutVersion passes it through RemoveAssemblyInfo first.
        return type.FullName + "," + type.Assembly.GetName().Name;
    }

    /// <summary>
    ///     删除字符串中JSON反序列化后的程序集版本、文化和公钥标记信息
    /// </summary>
    /// <param name="str">需处理的字符串</param>
    /// <returns>处理后的字符串</returns>
    /// <date>2016-07-01 19:26:17</date>
    public static string RemoveAssemblyInfo(string str)
    {
        return str is null ? null : AssemblyInfoRegex.Replace(str, string.Empty);
    }

    /// <summary>
    ///     获取类型的包括程序集的全名（不含版本、文化和公钥标记信息）
    /// </summary>
    /// <param name="type">目标类型</param>
    /// <returns>删除版本信息后的<see cref="Type.FullName" />加上<see
    ///     cref="Type.Assembly" />的名称</returns>
    /// <date>2016-01-10 14:18:58</date>
    public static string GetFullNameWithoutVersion(this Type type)
    {
        return RemoveAssemblyInfo(type.FullName) + "," + type.Assembly.GetName().Name;
    }

    /// <summary>
    ///     类型是否动态代理类型
    /// </summary>
    /// <param name="type">需判断的类型</param>
    /// <returns>bool</returns>
    /// <date>2016-12-02 16:33:39</date>
    public static bool IsDynamicProxy(this Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("ct");
        }

        // The test is made only on the simple name of the type's assembly; the type's own members
        // and attributes are not inspected.
        return type.Assembly.GetName().Name == "DynamicProxyGenAssembly2";
    }

    /// <summary>
    ///     类型是否实体代理类型
    /// </summary>
    /// <param name="type">需判断的类型</param>
    /// <returns>bool</returns>
    /// <date>2016-09-27 16:34:00</date>
    public static bool IsEntityProxy(this Type type)
    {
        // A null type throws here through IsDynamicProxy rather than returning false.
        if (type.IsDynamicProxy())
        {
            return true;
        }

        if (type.BaseType == null)
        {
            return false;
        }

        // The suffix rule compares plain names only, without namespaces. For example, a class
        // OrderProxy deriving from Order gives true, while OrderProxy deriving from Customer gives
        // false.
        return type.Name == type.BaseType.Name + "Proxy";
    }

    /// <summary>
    ///     获取动态代理类型的父级，如果是动态代理类型的话
    /// </summary>
    /// <param name="type">需获取的类型</param>
    /// <returns>Type</returns>
    /// <date>2016-09-27 15:58:45</date>
    public static Type GetProxyBaseType(this Type type)
    {
        // This unwraps only one level, and only for the assembly-name case of IsDynamicProxy. A
        // type that IsEntityProxy accepts only by its "Proxy" suffix is returned unchanged.
        return type.IsDynamicProxy() ? type.BaseType : type;
    }

    #endregion

    #region * *PropertyInfo

    /// <summary>
    ///     获取类型的所有属性，以及所有父类型的属性
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns><see cref="PropertyInfo" />[]</returns>
    public static PropertyInfo[] GetAllProperties(this Type type)
    {
        // GetProperties() with no flags returns public instance and static properties, so anything
        // non-public is never collected.
        var properties = new List<PropertyInfo>(type.GetProperties());
        var baseType = type.BaseType;
        while (baseType is not null)
        {
            PropertyInfo[] baseProperties = baseType.GetProperties();

            if (baseProperties is not null && baseProperties.Length != 0)
            {
                foreach (var baseProperty in baseProperties)
                {
                    // PropertyInfo objects obtained through different types carry different
                    // ReflectedType values and do not compare equal. Identity is therefore taken
                    // from MetadataToken plus Module, which removes inherited duplicates. A
                    // property that is overridden or hidden in a derived type has its own token,
                    // so each declaration stays and the same name can appear more than once.
                    if (!properties.Exists(p => p.MetadataToken == baseProperty.MetadataToken && p.Module == baseProperty.Module))
                    {
                        properties.Add(baseProperty);
                    }
                }
            }

            // The walk ends after System.Object, whose BaseType is null.
            baseType = baseType.BaseType;
        }

        // The collection expression copies the list into a new array.
        return [..properties];
    }

    #endregion

    #region * *Copy

    /// <summary>
    ///     拷贝对象
    /// </summary>
    /// <returns></returns>
    public static object Copy(this object source)
    {
        if (source is null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        // The result is shallow: reference-typed property values are shared between source and
        // copy, not duplicated.
        switch (source)
        {
            case ICloneable cloneable:
                // ICloneable takes priority, so what the type's own Clone returns is used as is,
                // without any property copying.
                return cloneable.Clone();
            default:
            {
                var sourceType = source.GetType();
                // Activator.CreateInstance needs a public parameterless constructor on the runtime
                // type and throws otherwise. Only properties that are both readable and writable
                // are carried over.
                var newObject = Activator.CreateInstance(sourceType);
                CopyProperties(source, newObject, sourceType.GetProperties(), false);
                return newObject;
            }
        }
    }

    /// <summary>
    ///     拷贝数据
    /// </summary>
    /// <typeparam name="T">拷贝类型</typeparam>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <returns></returns>
    public static T CopyTo<T>(this T source, T target)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // The property list comes from TypeInfoCache keyed by the compile-time T, not by
        // source.GetType(). If T is a base type, properties declared only on a derived runtime
        // type are not copied.
        CopyProperties(source, target, TypeInfoCache<T>.Entry.AllProperties, false);
        return target;
    }

    /// <summary>
    ///     将不同类型对象的数据拷贝一份至另一个对象
    /// </summary>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <returns><paramref name="target" />返回拷贝数据后的对象</returns>
    /// <date>2017-06-26 13:37:06</date>
    public static TTarget CopyTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // When either type argument's TargetType equals the one cached for object, the statically
        // cached properties cannot describe the real instances. The copy then goes through
        // CopyPropertiesTo, which reflects on the runtime types.
        if (TypeInfoCache<TSource>.TargetType == TypeInfoCache<object>.TargetType || TypeInfoCache<TTarget>.TargetType == TypeInfoCache<object>.TargetType)
        {
            CopyPropertiesTo(source, target);
        }
        else
        {
            CopyProperties(source, target, TypeInfoCache<TSource>.Entry.AllProperties, TypeInfoCache<TTarget>.Entry.AllProperties, false);
        }

        return target;
    }

    /// <summary>
    ///     将不同类型对象的数据拷贝一份至另一个对象
    /// </summary>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <returns><paramref name="target" />返回拷贝数据后的对象</returns>
    /// <date>2017-06-26 13:37:06</date>
    public static object CopyPropertiesTo(this object source, object target)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        var targetType = target.GetType();
        // Both property lists are rebuilt with GetAllProperties on every call; nothing is cached
        // on this path.
        var properties = source.GetType().GetAllProperties(); //获取（源）类型属性
        var properties2 = targetType.GetAllProperties(); //获取（目标）类型属性
        CopyProperties(source, target, properties, properties2, false);
        return target;
    }

    /// <summary>
    ///     拷贝数据（检查空值）
    /// </summary>
    /// <typeparam name="T">拷贝类型</typeparam>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <returns><paramref name="target" />返回拷贝数据后的对象</returns>
    /// <date>2017-06-26 13:37:06</date>
    public static T CopyToCheckNull<T>(this T source, T target)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // With checkNull set, a null source value leaves the target's current value in place. For
        // example, source Name = null and target Name = "a" keeps "a". Value-type properties are
        // never null here, except a Nullable property with no value, which boxes to null.
        CopyProperties(source, target, TypeInfoCache<T>.Entry.AllProperties, true);
        return target;
    }

    /// <summary>
    ///     将不同类型对象的数据拷贝一份至另一个对象（检查空值）
    /// </summary>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <returns><paramref name="target" />返回拷贝数据后的对象</returns>
    /// <date>2017-06-26 13:37:06</date>
    public static TTarget CopyToCheckNull<TSource, TTarget>(this TSource source, TTarget target)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        if (TypeInfoCache<TSource>.TargetType == TypeInfoCache<object>.TargetType || TypeInfoCache<TTarget>.TargetType == TypeInfoCache<object>.TargetType)
        {
            CopyPropertiesTo(source, target);
        }
        else
        {
            CopyProperties(source, target, TypeInfoCache<TSource>.Entry.AllProperties, TypeInfoCache<TTarget>.Entry.AllProperties, true);
        }

        return target;
    }

    /// <summary>
    ///     将源对象的所配置属性数据拷贝到目标对象的相应属性
    /// </summary>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <param name="properties">拷贝源属性集</param>
    /// <param name="properties2">拷贝目标属性集</param>
    /// <param name="checkNull">是否检查空值</param>
    /// <date>2016-12-02 18:33:41</date>
    private static void CopyProperties(object source, object target, PropertyInfo[] properties, PropertyInfo[] properties2, bool checkNull = false)
    {
        for (var j = 0; j < properties2.Length; j++)
        {
            var properties2Info = properties2[j];
            // The single-type overload passes the same array twice, which this reference
            // comparison detects so the lookup can be skipped. Otherwise each target property does
            // a linear search over the source array. The search needs an exact PropertyType match,
            // so Int32 and Int32? do not pair, and the first same-named entry wins when the source
            // list holds duplicates.
            var property = properties == properties2
                ? properties2Info
                : properties.FirstOrDefault(x => x.Name == properties2Info.Name && x.PropertyType == properties2Info.PropertyType);
            // A target property with no setter is skipped. When the arrays differ, a target
            // property with no matching source property is skipped as well, so the target keeps
            // its value.
            if (property == null || !properties2Info.CanWrite)
            {
                continue;
            }

            // Indexers are emitted under the default name "Item". Calling GetValue with no index
            // arguments on one would throw, so any property named Item is skipped, even one that
            // is not an indexer.
            if (property.Name == "Item" || !property.CanRead)
            {
                continue;
            }

            // An exception from a getter or setter propagates out of the loop. Target properties
            // set before it keep their new values.
            var value = property.GetValue(source, null);
            if (!checkNull)
            {
                properties2Info.SetValue(target, value, null);
            }
            else if (value != null)
            {
                properties2Info.SetValue(target, value, null);
            }
        }
    }

    /// <summary>
    ///     将源对象的属性数据拷贝到目标对象的同一属性
    /// </summary>
    /// <param name="source">拷贝源</param>
    /// <param name="target">拷贝目标</param>
    /// <param name="properties">属性集</param>
    /// <param name="checkNull">是否检查空值</param>
    /// <date>2016-09-09 17:35:24</date>
    private static void CopyProperties(object source, object target, PropertyInfo[] properties, bool checkNull = false)
    {
        CopyProperties(source, target, properties, properties, checkNull);
    }

    #endregion

    #region * *Attributes

    /// <summary>
    ///     获取指定类型的特性
    /// </summary>
    /// <param name="memberInfo">MemberInfo</param>
    /// <param name="inherit"></param>
    /// <returns>特性 or Null</returns>
    /// <date>2018-10-16 14:35:40</date>
    public static TAttribute GetAttribute<TAttribute>(this MemberInfo memberInfo, bool inherit = true) where TAttribute : Attribute
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException(nameof(memberInfo));
        }

        // GetCustomAttributes(Type, bool) returns attributes assignable to TAttribute, so
        // subclasses of the requested attribute count as matches too.
        var customAttributes = memberInfo.GetCustomAttributes(TypeInfoCache<TAttribute>.TargetType, inherit);
        if (customAttributes == null || customAttributes.Length == 0)
        {
            return default;
        }

        // Zero matches give null, one match is returned, and two or more throw, including one
        // direct attribute together with one of a derived attribute class.
        if (customAttributes.Length > 1)
        {
            throw new InvalidOperationException("Get more than one " + TypeInfoCache<TAttribute>.TargetType.Name + " from " + memberInfo.Name);
        }

        return (TAttribute)customAttributes[0];
    }

    /// <summary>
    ///     获取指定类型的特性数组
    /// </summary>
    /// <param name="memberInfo">MemberInfo</param>
    /// <param name="inherit"></param>
    /// <returns>特性数组</returns>
    /// <date>2018-10-16 14:35:42</date>
    public static TAttribute[] GetAttributes<TAttribute>(this MemberInfo memberInfo, bool inherit) where TAttribute : Attribute
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException(nameof(memberInfo));
        }

        var customAttributes = memberInfo.GetCustomAttributes(TypeInfoCache<TAttribute>.TargetType, inherit);
        if (customAttributes == null || customAttributes.Length == 0)
        {
            return [];
        }

        // Each element already matched the requested type in the GetCustomAttributes filter, so
        // every cast below succeeds. No matches give an empty array rather than null.
        var ts = new TAttribute[customAttributes.Length];

        for (var i = 0; i < customAttributes.Length; i++)
        {
            ts[i] = (TAttribute)customAttributes[i];
        }

        return ts;
    }

    /// <summary>
    ///     获取指定类型的特性
    /// </summary>
    /// <param name="assembly">Assembly</param>
    /// <param name="inherit"></param>
    /// <returns>特性 or Null</returns>
    /// <date>2018-10-16 14:35:40</date>
    public static TAttribute GetAttribute<TAttribute>(this Assembly assembly, bool inherit = true) where TAttribute : Attribute
    {
        if (assembly == null)
        {
            throw new ArgumentNullException(nameof(assembly));
        }

        // This follows the same zero, one or more-than-one rule as the MemberInfo overload, but
        // reads assembly-level attributes.
        var customAttributes = assembly.GetCustomAttributes(TypeInfoCache<TAttribute>.TargetType, inherit);
        if (customAttributes == null || customAttributes.Length == 0)
        {
            return default;
        }

        if (customAttributes.Length > 1)
        {
            throw new InvalidOperationException("Get more than one " + TypeInfoCache<TAttribute>.TargetType.Name + " from " + assembly.GetName().Name);
        }

        return (TAttribute)customAttributes[0];
    }

    /// <summary>
    ///     获取指定类型的特性数组
    /// </summary>
    /// <param name="assembly">Assembly</param>
    /// <param name="inherit"></param>
    /// <returns>特性数组</returns>
    /// <date>2018-10-16 14:35:42</date>
    public static TAttribute[] GetAttributes<TAttribute>(this Assembly assembly, bool inherit) where TAttribute : Attribute
    {
        if (assembly == null)
        {
            throw new ArgumentNullException(nameof(assembly));
        }

        var customAttributes = assembly.GetCustomAttributes(TypeInfoCache<TAttribute>.TargetType, inherit);
        if (customAttributes == null || customAttributes.Length == 0)
        {
            return [];
        }

        var ts = new TAttribute[customAttributes.Length];

        for (var i = 0; i < customAttributes.Length; i++)
        {
            ts[i] = (TAttribute)customAttributes[i];
        }

        return ts;
    }

    #endregion

    #region <*Exception>

    /// <summary>
    ///     处理异常
    /// </summary>
    /// <param name="ex">异常</param>
    /// <date>2016-11-10 15:22:54</date>
    public static void PreserveStackTrace(this TargetInvocationException ex)
    {
        // PreserveStackTraceMethod is looked up by name once, at type initialization. If that
        // runtime lacks the method, the field is null and every call throws here, before the null
        // check on ex.
        if (PreserveStackTraceMethod == null)
        {
            throw new InvalidOperationException("未能在Exception类型中找到内部方法“InternalPreserveStackTrace”。");
        }

        if (ex == null)
        {
            throw new ArgumentNullException(nameof(ex));
        }

        // Only the inner exception is processed, which is the one a caller rethrows after
        // unwrapping a reflection call. A missing inner exception makes this call do nothing.
        if (ex.InnerException != null)
        {
            PreserveStackTraceMethod.Invoke(ex.InnerException, []);
        }
    }

    /// <summary>
    ///     处理异常
    /// </summary>
    /// <param name="ex">异常</param>
    /// <date>2016-11-10 15:22:54</date>
    public static void PreserveStackTrace(this Exception ex)
    {
        if (PreserveStackTraceMethod == null)
        {
            throw new InvalidOperationException("未能在Exception类型中找到内部方法“InternalPreserveStackTrace”。");
        }

        if (ex == null)
        {
            throw new ArgumentNullException(nameof(ex));
        }

        // Invoking through reflection wraps any exception thrown by the target method in a
        // TargetInvocationException.
        PreserveStackTraceMethod.Invoke(ex, []);
    }

    #endregion

    #region * *Type

    /// <summary>
    ///     查看类型是否实现了<see cref="IEnumerable" />接口
    /// </summary>
    /// <param name="type">需检查的类型</param>
    /// <returns>true or false</returns>
    /// <date>2017-01-06 22:18:32</date>
    public static bool IsEnumerable(this Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(nameof(type));
        }

        // Only the implemented interfaces are scanned, never the type itself. typeof(IEnumerable)
        // gives false, while typeof(IEnumerable<int>) gives true, because an interface's
        // GetInterfaces includes the interfaces it inherits. string also gives true.
        var interfaces = type.GetInterfaces();

        for (var i = 0; i < interfaces.Length; i++)
        {
            var result = interfaces[i];
            if (result == EnumerableType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     验证类型是否继承或实现了指定的类型
    /// </summary>
    /// <returns><see langword="true" /> or <see langword="false" /></returns>
    public static bool IsDerivedFrom(this Type type, Type parentType)
    {
        // A null type throws, but a null parentType returns false.
        if (type == null)
        {
            throw new ArgumentNullException(nameof(type));
        }

        if (parentType == null)
        {
            return false;
        }

        if (type == parentType)
        {
            return true;
        }

        // IsSubclassOf compares exact types, so open generic definitions do not match. List<int>
        // against List<> goes on through the remaining checks and ends false.
        if (type.IsSubclassOf(parentType))
        {
            return true;
        }

        Type baseType = type;
        while (baseType != null)
        {
            if (baseType == parentType)
            {
                return true;
            }

            baseType = baseType.BaseType;
        }

        // GetInterfaces already includes inherited interfaces. The recursion additionally walks
        // each interface's own interface list, so List<int> against IEnumerable returns true.
        var interfaces = type.GetInterfaces();
        for (var i = 0; i < interfaces.Length; i++)
        {
            Type interface_ = interfaces[i];
            if (interface_ == parentType || IsDerivedFrom(interface_, parentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     验证类型是否抽象类（含静态类）或接口
    /// </summary>
    /// <param name="type">需验证的类型</param>
    /// <returns><see langword="true" /> or <see langword="false" /></returns>
    public static bool IsAbstractOrInterface(Type type)
    {
        // Static classes are marked abstract (and sealed) in metadata, so they return true here as
        // well.
        return type.IsAbstract || type.IsInterface;
    }

    /// <summary>
    ///     验证类型是否密封类型
    /// </summary>
    /// <param name="type">需验证的类型</param>
    /// <returns><see langword="true" /> or <see
    ///     langword="false" /></returns>
    public static bool IsSealedType(Type type)
    {
        // Static classes, structs and enums are all sealed in metadata, so each returns true.
        return type.IsSealed;
    }

    #endregion
}
