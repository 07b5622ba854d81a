using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class ReflectionHelper
{
    /// <summary>
    /// Returns true when the type itself, any interface it implements, or any type up its base
    /// chain is a constructed form of the given open generic definition. For example,
    /// List&lt;int&gt; checked against IEnumerable&lt;&gt; matches through its interfaces.
    /// </summary>
    public static bool IsAssignableToGenericType( Type type, Type genericType )
    {
        if ( type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == genericType )
            return true;

        foreach ( Type i in type.GetInterfaces() )
        {
            if ( i.GetTypeInfo().IsGenericType && i.GetGenericTypeDefinition() == genericType )
                return true;
        }

        // Reaching the top of the hierarchy without a match ends the recursion with false.
        if ( type.BaseType == null )
            return false;

        return IsAssignableToGenericType( type.BaseType, genericType );
    }

    /// <summary>
    /// Gathers the closed forms of the open generic definition found on the type, then its
    /// interfaces, then its base types. A type implementing both IComparable&lt;int&gt; and
    /// IComparable&lt;string&gt; yields two entries.
    /// </summary>
    public static List<Type> GetGenericImplementations( Type type, Type genericType )
    {
        var result = new List<Type>();

        CollectGenericImplementations( result, type, genericType );

        return result;
    }

    private static void CollectGenericImplementations( List<Type> result, Type type, Type genericType )
    {
        if ( type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == genericType )
            result.AddIfNotExist( type );

        var interfaces = type.GetInterfaces();

        foreach ( Type i in interfaces )
        {
            // GetInterfaces on a derived type also reports interfaces inherited from its bases, so
            // each base level meets them again; AddIfNotExist is used here rather than Add.
            if ( i.GetTypeInfo().IsGenericType && i.GetGenericTypeDefinition() == genericType )
                result.AddIfNotExist( i );
        }

        if ( type.BaseType == null )
            return;

        CollectGenericImplementations( result, type.BaseType, genericType );
    }

    public static TAttribute GetAttribute<TAttribute>( MemberInfo member, TAttribute defaultValue = default, bool inherit = true )
    where TAttribute : Attribute
    {
        // Checking IsDefined first keeps First from running on an empty sequence.
        if ( member.IsDefined( typeof( TAttribute ), inherit ) )
        {
            return member.GetCustomAttributes( typeof( TAttribute ), inherit ).Cast<TAttribute>().First();
        }

        return defaultValue;
    }

    /// <summary>
    /// Looks on the member first and falls back to the type that declares it, so a class-level
    /// attribute acts as a default for its members. OfType lets TAttribute be an interface or base
    /// class that attributes derive from.
    /// </summary>
    public static TAttribute FindAttribute<TAttribute>( MemberInfo member, TAttribute defaultValue = default, bool inherit = true )
    where TAttribute : class
    {
        TAttribute attribute = member.GetCustomAttributes( true ).OfType<TAttribute>().FirstOrDefault();
        if ( attribute != null )
            return attribute;

        var declaringType = member.DeclaringType;
        if ( declaringType != null )
            attribute = declaringType.GetTypeInfo().GetCustomAttributes( true ).OfType<TAttribute>().FirstOrDefault();

        if ( attribute != null )
            return attribute;

        return defaultValue;
    }

    public static IEnumerable<TAttribute> FindAttributes<TAttribute>( MemberInfo member, bool inherit = true )
    where TAttribute : class
    {
        IEnumerable<TAttribute> memberAttributes = member.GetCustomAttributes( true ).OfType<TAttribute>();

        var declaringType = member.DeclaringType;

        // This stays null when the member has no declaring type, and then only the member's own
        // attributes are returned.
        IEnumerable<TAttribute> typeAttributes = default;
        if ( declaringType != null )
            typeAttributes = declaringType.GetTypeInfo().GetCustomAttributes( true ).OfType<TAttribute>();

        if ( typeAttributes == null )
            return memberAttributes;

        // Member attributes come before type attributes, and Distinct drops duplicates by the
        // attributes' own equality.
        return memberAttributes.Concat( typeAttributes ).Distinct();
    }

    /// <summary>
    /// Walks a dot-separated property path from target. With type FullName "Shop.Order" and path
    /// "Shop.Order.Customer.Name", the path becomes "Customer.Name" and target.Customer.Name is
    /// read. The result is null when any segment is not a public property of the current type.
    /// </summary>
    public static object GetPropertyValue( object target, Type type, string propertyPath )
    {
        object value = target;
        Type currentType = type;
        string prefix = currentType.FullName;

        // Replace removes every occurrence of the prefix plus a dot, not only the leading one.
        if ( prefix != null && propertyPath.StartsWith( prefix ) )
            propertyPath = propertyPath.Replace( prefix + ".", "" );

        string[] path = propertyPath.Split( '.' );

        int index = 0;

        while ( index < path.Length )
        {
            string propName = path[index];

            var propertyInfo = currentType.GetProperty( propName );

            if ( propertyInfo == null )
                return null;

            // After an intermediate value is null, the loop still resolves the remaining names,
            // and the result is null.
            if ( value != null )
                value = propertyInfo.GetValue( value, null );

            // Later segments are looked up on the declared property type, not the runtime type of
            // the value.
            currentType = propertyInfo.PropertyType;

            index = index + 1;
        }

        return value;
    }

    /// <summary>
    /// Strips the prefix the same way as GetPropertyValue. It reads every segment but the last to
    /// reach the owning object, then assigns the last property on that object.
    /// </summary>
    internal static void SetPropertyValue( object target, Type type, string propertyPath, object value )
    {
        Type currentType = type;
        string prefix = currentType.FullName;

        if ( propertyPath.StartsWith( prefix ) )
            propertyPath = propertyPath.Replace( prefix + ".", "" );

        var path = propertyPath.Split( '.' );

        if ( path.Length == 1 )
        {
            type.GetProperty( path.First() ).SetValue( target, value );
            return;
        }

        var i = 0;
        while ( i < path.Length - 1 )
        {
            var propName = path[i];
            var property = currentType.GetProperty( propName );
            target = property.GetValue( target, null );
            currentType = property.PropertyType;
            ++i;
        }

        currentType.GetProperty( path.Last() ).SetValue( target, value );
    }

    /// <summary>
    /// Returns string forms of public constants on the type and its public nested types. Each
    /// type's constants come before those of its nested types.
    /// </summary>
    public static string[] GetConstantValues( Type type )
    {
        List<string> values = new List<string>();
        CollectConstantValues( values, type, 1 );
        return values.ToArray();
    }

    internal static void CollectConstantValues( List<string> values, Type type, int depth )
    {
        // The root starts at depth 1, so at most seven levels of nesting below it are read.
        if ( depth > 8 )
            return;

        // FlattenHierarchy adds public constants inherited from base classes. IsLiteral selects
        // const fields only, and GetValue(null) reads them without an instance.
        values.AddRange( type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy )
            .Where( ff => ff.IsLiteral && !ff.IsInitOnly )
            .Select( ff => ff.GetValue( null ).ToString() ) );

        Type[] nestedTypes = type.GetNestedTypes( BindingFlags.Public );
        var i = 0;

        while ( i < nestedTypes.Length )
        {
            Type nestedType = nestedTypes[i];
            CollectConstantValues( values, nestedType, depth + 1 );
            ++i;
        }
    }
}
