internal class TypeMetadataRegistry
{
    public static readonly System.Type ShortType = TypeInfoCache<short>.a;
    public static readonly System.Type IntType = TypeInfoCache<int>.a;
    public static readonly System.Type LongType = TypeInfoCache<long>.a;
    public static readonly System.Type StringType = TypeInfoCache<string>.a;
    public static readonly System.Type BoolType = TypeInfoCache<bool>.a;
    public static readonly System.Type ObjectType = TypeInfoCache<object>.a;

    static TypeMetadataRegistry()
    {
        TypeInfoRegistry.Entries = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, TypeInfoEntry>(new System.Collections.Generic.Dictionary<System.Type, TypeInfoEntry>
        {
            { TypeInfoCache<int>.a, TypeInfoCache<int>.Entry },
            { TypeInfoCache<long>.a, TypeInfoCache<long>.Entry },
            { TypeInfoCache<string>.a, TypeInfoCache<string>.Entry },
            { TypeInfoCache<bool>.a, TypeInfoCache<bool>.Entry },
            { TypeInfoCache<System.DateTime>.a, TypeInfoCache<System.DateTime>.Entry },
        });
    }

    public static TypeInfoEntry Get<T>()
    {
        return TypeInfoCache<T>.Entry;
    }

    public static TypeInfoEntry Get(System.Type type)
    {
        TypeInfoEntry result;
        
        if (type == null)
        {
            throw new System.ArgumentNullException(nameof(type));
        }
        
        if (TypeInfoRegistry.Entries.TryGetValue(type, out result))
        {
            return result;
        }
        
        result = (TypeInfoEntry)typeof(TypeInfoCache<>).MakeGenericType(type).GetField(nameof(TypeInfoCache<object>.Entry), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
        return result;
    }
}
