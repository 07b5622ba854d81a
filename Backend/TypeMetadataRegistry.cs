/// <summary>
/// Gives access to per-type TypeInfoEntry metadata held by the generic cache
/// TypeInfoCache&lt;T&gt;, plus shortcuts to common Type objects. The static constructor runs
/// before any member here is first used. It replaces TypeInfoRegistry.Entries with a concurrent
/// dictionary seeded for int, long, string, bool and DateTime, dropping earlier contents.
/// Get&lt;T&gt; reads the generic cache directly. Get(Type) rejects null, checks the dictionary,
/// and on a miss builds TypeInfoCache&lt;type&gt; by reflection and reads its public static Entry
/// field. That result is not added to the dictionary, so Get(typeof(Guid)) repeats the reflection
/// on each call.
/// </summary>
internal class TypeMetadataRegistry
{
    public static readonly System.Type ShortType = TypeInfoCache<short>.TargetType;
    public static readonly System.Type IntType = TypeInfoCache<int>.TargetType;
    public static readonly System.Type LongType = TypeInfoCache<long>.TargetType;
    public static readonly System.Type StringType = TypeInfoCache<string>.TargetType;
    public static readonly System.Type BoolType = TypeInfoCache<bool>.TargetType;
    public static readonly System.Type ObjectType = TypeInfoCache<object>.TargetType;

    static TypeMetadataRegistry()
    {
        TypeInfoRegistry.Entries = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, TypeInfoEntry>(new System.Collections.Generic.Dictionary<System.Type, TypeInfoEntry>
        {
            { TypeInfoCache<int>.TargetType, TypeInfoCache<int>.Entry },
            { TypeInfoCache<long>.TargetType, TypeInfoCache<long>.Entry },
            { TypeInfoCache<string>.TargetType, TypeInfoCache<string>.Entry },
            { TypeInfoCache<bool>.TargetType, TypeInfoCache<bool>.Entry },
            { TypeInfoCache<System.DateTime>.TargetType, TypeInfoCache<System.DateTime>.Entry },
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
