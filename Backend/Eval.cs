internal static class ObjectCopyExtensions
{
    /// <summary>
    /// Returns default for null and calls the source's own Clone when it implements ICloneable.
    /// Otherwise it copies by serializing to JSON and reading the text back as T.
    /// </summary>
    public static T DeepClone<T>(T source)
    {
        if (source == null)
        {
            return default(T);
        }

        // The cast through object lets the as-test compile for any unconstrained T, value types
        // included.
        System.ICloneable cloneable = (object)source as System.ICloneable;
        if (cloneable != null)
        {
            return (T)cloneable.Clone();
        }

        // The target type here is the static T, whereas CloneObject passes the runtime type from
        // source.GetType().
        return JsonExtensions.Deserialize<T>(JsonExtensions.Serialize(source));
    }

    public static object CloneObject(object source)
    {
        if (source == null)
        {
            return null;
        }

        System.ICloneable cloneable = source as System.ICloneable;
        if (cloneable != null)
        {
            return cloneable.Clone();
        }

        // The runtime type, not the static object type, is handed to the deserializer as the
        // target.
        System.Type type = source.GetType();
        return JsonExtensions.Deserialize(JsonExtensions.Serialize(source), type);
    }

    /// <summary>
    /// These mapping methods only forward to ReflectionExtensions. MapTo and Populate use its
    /// CopyToCheckNull variants.
    /// </summary>
    public static object Map(object source)
    {
        return ReflectionExtensions.Copy(source);
    }

    public static object Map(object source, object target)
    {
        return ReflectionExtensions.CopyPropertiesTo(source, target);
    }

    public static TTarget MapTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return ReflectionExtensions.CopyToCheckNull<TSource, TTarget>(source, target);
    }

    public static T Populate<T>(this T source, T target)
    {
        return ReflectionExtensions.CopyToCheckNull<T>(source, target);
    }

    public static TTarget CopyTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return ReflectionExtensions.CopyTo<TSource, TTarget>(source, target);
    }
}

internal class VersionConstants
{
    internal const string Primary = "6.6.0.0";
    internal const string Secondary = "3.3.1.0";
}
