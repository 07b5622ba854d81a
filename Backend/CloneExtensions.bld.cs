/*
 * Makes deep copies of values. It uses ICloneable.Clone when the value supports it, and otherwise
 * serializes the value to JSON and reads it back. The remaining methods pass property copying,
 * merging and mapping straight on to ReflectionExtensions.
 */
using System;

internal static class CloneExtensions
{
    public static T DeepClone<T>(T value)
    {
        // A null reference returns default(T). For non-nullable value types this check never
        // succeeds.
        if (value == null)
        {
            return default(T);
        }
        ICloneable cloneable = (object)value as ICloneable;
        if (cloneable != null)
        {
            return (T)cloneable.Clone();
        }
        return JsonHelper.Deserialize<T>(JsonHelper.Serialize(value));
    }

    public static object DeepCloneObject(object value)
    {
        if (value == null)
        {
            return null;
        }
        ICloneable cloneable = value as ICloneable;
        if (cloneable != null)
        {
            return cloneable.Clone();
        }
        // The JSON text is read back as the value's runtime type rather than as object, so the
        // copy has the same concrete class as the original.
        Type type = value.GetType();
        return JsonHelper.Deserialize(JsonHelper.Serialize(value), type);
    }

    public static object Transform(object value)
    {
        return ReflectionExtensions.Copy(value);
    }

    public static object Transform(object value, object argument)
    {
        return ReflectionExtensions.CopyPropertiesTo(value, argument);
    }

    public static TTarget CopyPropertiesTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return ReflectionExtensions.CopyToCheckNull<TSource, TTarget>(source, target);
    }

    public static T MergeWith<T>(this T target, T source)
    {
        return ReflectionExtensions.CopyToCheckNull<T>(target, source);
    }

    public static TTarget MapTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return ReflectionExtensions.CopyTo<TSource, TTarget>(source, target);
    }
}
