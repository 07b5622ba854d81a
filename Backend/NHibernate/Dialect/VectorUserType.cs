/*
 * Lets NHibernate map a float[] property to a pgvector column. Reads turn the reader's Vector
 * value into a float[], and writes send the float[] as a parameter typed with the vector
 * NpgsqlDbType. Because the type is declared mutable, NHibernate uses DeepCopy to keep its
 * snapshots apart from entity arrays and uses the element-wise Equals to detect changes.
 */
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;
using Npgsql;
using Pgvector;
using System.Data.Common;
using System.Linq;

namespace NHibernate.Dialect;

/// <summary>
/// User-defined NHibernate type for pgvector <c>vector</c> columns, stored in a
/// <see cref="float"/>[] property.
/// </summary>
internal class VectorUserType : IUserType
{
    /// <summary>
    /// A new array holding a new VectorSqlType is built on every read of this property.
    /// </summary>
    public SqlType[] SqlTypes =>
        (new SqlType[] { CreateVectorSql() });

    public System.Type ReturnedType => typeof(float[]);

    public bool IsMutable => true;

    public object Assemble(object cached, object owner) => cached;

    /// <summary>
    /// Copies the elements so that later edits to the entity's array leave the copy unchanged. A
    /// null or non-float[] value gives null.
    /// </summary>
    public object DeepCopy(object value)
    {
        if (value is not float[] array) return null!;
        var copy = new float[array.Length];
        Array.Copy(array, copy, array.Length);
        return copy;
    }

    public object Disassemble(object value) => value;

    /// <summary>
    /// Two distinct arrays {1,2} and {1,2} compare equal, because elements are matched in order.
    /// </summary>
    public new bool Equals(object? x, object? y) =>
        x is null ? y is null : y is not null && ((float[])x).SequenceEqual((float[])y);

    public int GetHashCode(object x) =>
        x?.GetHashCode() ?? 0;

    public object NullSafeGet(DbDataReader rs, string[] names,
        ISessionImplementor session, object owner)
    {
        if (names.Length != 1)
            throw new InvalidOperationException(
                $"Only expecting one column, but was ${string.Join(",", names)}...");

        object val = rs[names[0]];
        // A Vector becomes a float[] via ToArray, a float[] passes as is, database NULL becomes
        // null, and anything else is returned unchanged.
        return val switch
        {
            Vector vec  => vec.ToArray(),
            float[] f   => f,
            DBNull      => null!,
            _           => val,
        };
    }

    public void NullSafeSet(DbCommand cmd, object? value, int index,
        ISessionImplementor session)
    {
        // The cast throws for a non-Npgsql parameter. The vector type is set before the null
        // check, so a NULL is also sent typed as vector.
        var parameter = (NpgsqlParameter)cmd.Parameters[index];
        parameter.NpgsqlDbType = VectorSqlType.VectorNpgsqlDbType;

        if (value is null) { parameter.Value = DBNull.Value; return; }
        if (value is not float[] floats)
            throw new InvalidOperationException(
                $"\"{parameter.ParameterName}\" is not {typeof(float[])}");
        parameter.Value = floats;
    }

    public object Replace(object original, object target, object owner) => original;

    private VectorSqlType CreateVectorSql() =>
        new VectorSqlType();
}
