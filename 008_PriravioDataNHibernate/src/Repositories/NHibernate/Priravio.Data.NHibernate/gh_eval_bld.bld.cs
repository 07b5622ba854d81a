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
        return gh_eval_bld.eval_a<T>(gh_eval_bld.eval_a((object)value));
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
        return gh_eval_bld.eval_a(gh_eval_bld.eval_a(value), type);
    }

    public static object Transform(object value)
    {
        return gh_eval_w5.a(value);
    }

    public static object Transform(object value, object argument)
    {
        return gh_eval_w5.eval_a(value, argument);
    }

    public static TTarget CopyPropertiesTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return gh_eval_w5.eval_b<TSource, TTarget>(source, target);
    }

    public static T MergeWith<T>(this T target, T source)
    {
        return gh_eval_w5.eval_b<T>(target, source);
    }

    public static TTarget MapTo<TSource, TTarget>(this TSource source, TTarget target)
    {
        return gh_eval_w5.eval_a<TSource, TTarget>(source, target);
    }
}
