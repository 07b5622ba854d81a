/*
 * Lets NHibernate store float arrays in a pgvector column. Each array is wrapped in a Pgvector
 * Vector when bound as a parameter, and unwrapped when read back. Equality, ordering, copying and
 * logging all work on the plain float[] form, which ToInternal gets by a direct cast. A shared
 * Instance is created once, in the static constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using NHibernate.Engine;
using NHibernate.Type;
using NHibernate.Util;
using Pgvector;

namespace NHibernate.Dialect;

[Serializable]
internal class VectorType : MutableType, IComparer
{
    public static VectorType Instance;

    [NonSerialized]
    private string _label;

    /// <summary> Default constructor for VectorType. </summary>

    public VectorType()
        : base(new VectorSqlType()) { }

    public object Next(object current, ISessionImplementor session)
    {
        return current;
    }

    public object Seed(ISessionImplementor session)
    {
        return null;
    }

    public override bool IsEqual(object x, object y)
    {
        // Identical references, including two nulls, are equal at once; one null alone is unequal;
        // otherwise the arrays are compared element by element.
        return x == y || y switch
        {
            null => x == null,
            _ => x switch
            {
                null => false,
                _ => ArrayHelper.ArrayEquals(ToInternal(x), ToInternal(y)),
            },
        };
    }

    public IComparer Comparator => this;

    public override string Name { get; } = "float[]";

    public override System.Type ReturnedClass { get; } = typeof(float[]);

    protected internal object ToExternal(float[] value)
    {
        return value;
    }

    protected internal float[] ToInternal(object value)
    {
        return (float[])value;
    }

    public override void Set(DbCommand cmd, object value, int index, ISessionImplementor session)
    {
        var array = ToInternal(value);
        var dbParameter = cmd.Parameters[index];
        // The driver parameter gets a Vector built from the array, not the raw float[].
        dbParameter.Value = new Vector(array);

        // The length check runs only when the parameter has a positive Size, and after the value
        // is assigned; Size 3 with a 4-element array throws.
        if (dbParameter is
            {
                Size: > 0,
            } && array.Length > dbParameter.Size
        )
            throw new HibernateException(
                "The length of the byte[] value exceeds the length configured in the mapping/parameter."
            );
    }

    public override object Get(DbDataReader rs, int index, ISessionImplementor session)
    {
        var value = rs.GetValue(index);
        // The reader may return either a Vector or a float[]; any other value fails the cast.
        return ToExternal(value is Vector vector ? vector.ToArray() : (float[])value);
    }

    public override object Get(DbDataReader rs, string name, ISessionImplementor session)
    {
        return Get(rs, rs.GetOrdinal(name), session);
    }

    public override int GetHashCode(object x)
    {
        return x.GetHashCode();
    }

    public override int Compare(object x, object y)
    {
        float[] array = ToInternal(x);
        float[] array2 = ToInternal(y);
        // Shorter arrays sort first, whatever their contents; for equal lengths, the first
        // differing element decides, so {1,3} sorts after {1,2}.
        if (array.Length < array2.Length)
            return -1;
        if (array.Length > array2.Length)
            return 1;
        for (int i = 0; i < array.Length; i++)
            if (array[i] < array2[i])
                return -1;
            else if (array[i] > array2[i])
                return 1;
        return 0;
    }

    public override string ToLoggableString(object value, ISessionFactoryImplementor factory)
    {
        return value == null ? null : ToString(value);
    }

    [Obsolete(
        "This method has no more usages and will be removed in a future version. Override ToLoggableString instead."
    )]
    public override string ToString(object val)
    {
        var array = ToInternal(val);
        // For example, {1, 2.5} becomes "[1,2.5]".
        return $"[{string.Join(",", array)}]";
    }

    public override object DeepCopyNotNull(object value)
    {
        var array = ToInternal(value);
        var array2 = new float[array.Length];
        // The copy has its own storage, so changing it leaves the original array untouched.
        Array.Copy(array, 0, array2, 0, array.Length);
        return ToExternal(array2);
    }

    static VectorType()
    {
        Instance = new VectorType();
    }
}
