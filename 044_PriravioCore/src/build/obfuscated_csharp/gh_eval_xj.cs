internal class TypeMetadataRegistry
{
    public static readonly System.Type ShortType = gh_eval_xh<short>.a;
    public static readonly System.Type IntType = gh_eval_xh<int>.a;
    public static readonly System.Type LongType = gh_eval_xh<long>.a;
    public static readonly System.Type StringType = gh_eval_xh<string>.a;
    public static readonly System.Type BoolType = gh_eval_xh<bool>.a;
    public static readonly System.Type ObjectType = gh_eval_xh<object>.a;

    static TypeMetadataRegistry()
    {
        TypeInfoRegistry.Entries = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, TypeInfoEntry>(new System.Collections.Generic.Dictionary<System.Type, TypeInfoEntry>
        {
            { gh_eval_xh<int>.a, gh_eval_xh<int>.eval_g },
            { gh_eval_xh<long>.a, gh_eval_xh<long>.eval_g },
            { gh_eval_xh<string>.a, gh_eval_xh<string>.eval_g },
            { gh_eval_xh<bool>.a, gh_eval_xh<bool>.eval_g },
            { gh_eval_xh<System.DateTime>.a, gh_eval_xh<System.DateTime>.eval_g },
        });
    }

    public static TypeInfoEntry Get<T>()
    {
        return gh_eval_xh<T>.eval_g;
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
        
        result = (TypeInfoEntry)typeof(gh_eval_xh<>).MakeGenericType(type).GetField(nameof(gh_eval_xh<object>.eval_g), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
        return result;
    }
}
