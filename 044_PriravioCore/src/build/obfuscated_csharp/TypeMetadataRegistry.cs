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
            { TypeInfoCache<int>.a, TypeInfoCache<int>.eval_g },
            { TypeInfoCache<long>.a, TypeInfoCache<long>.eval_g },
            { TypeInfoCache<string>.a, TypeInfoCache<string>.eval_g },
            { TypeInfoCache<bool>.a, TypeInfoCache<bool>.eval_g },
            { TypeInfoCache<System.DateTime>.a, TypeInfoCache<System.DateTime>.eval_g },
        });
    }

    public static TypeInfoEntry Get<T>()
    {
        return TypeInfoCache<T>.eval_g;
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
        
        result = (TypeInfoEntry)typeof(TypeInfoCache<>).MakeGenericType(type).GetField(nameof(TypeInfoCache<object>.eval_g), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
        return result;
    }
}
