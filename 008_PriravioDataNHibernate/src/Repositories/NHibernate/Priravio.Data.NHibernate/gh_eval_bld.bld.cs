using System;

internal static class CloneExtensions
{
    public static T DeepClone<T>(T value)
    {
        if ((object)value == null)
        {
            return default(T);
        }
        ICloneable cloneable = (object)value as ICloneable;
        if (cloneable != null)
        {
            return (T)cloneable.Clone();
        }
        return JsonHelper.Deserialize<T>(JsonHelper.Serialize((object)value));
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
        Type type = value.GetType();
        return JsonHelper.Deserialize(JsonHelper.Serialize(value), type);
    }

    public static object Transform(object value)
    {
        return gh_eval_w5.Copy(value);
    }

    public static object Transform(object value, object argument)
    {
        return gh_eval_w5.CopyPropertiesTo(value, argument);
    }

    public static TTarget CopyPropertiesTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return gh_eval_w5.CopyToCheckNull<TSource, TTarget>(source, target);
    }

    public static T MergeWith<T>(this T target, T source)
    {
        return gh_eval_w5.CopyToCheckNull<T>(target, source);
    }

    public static TTarget MapTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return gh_eval_w5.CopyTo<TSource, TTarget>(source, target);
    }
}
