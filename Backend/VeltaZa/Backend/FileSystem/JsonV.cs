using System;
using System.Data;
using System.Data.Common;
using System.Text.Json;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Stores a value as JSON text (System.Text.Json) in one string column; <see cref="UseOptions"/> sets the
///     serializer options (converters) for the type.
/// </summary>
internal sealed class JsonV<T> : IUserType
{
    private static JsonSerializerOptions options = new();

    public static void UseOptions(JsonSerializerOptions value)
    {
        options = value ?? new JsonSerializerOptions();
    }

    public SqlType[] SqlTypes { get; } = { NHibernateUtil.String.SqlType };

    public Type ReturnedType => typeof(T);

    public bool IsMutable => true;

    public new bool Equals(object x, object y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        if (x == null || y == null)
        {
            return false;
        }
        return JsonSerializer.Serialize(x, typeof(T), options) == JsonSerializer.Serialize(y, typeof(T), options);
    }

    public int GetHashCode(object x)
    {
        return x == null ? 0 : JsonSerializer.Serialize(x, typeof(T), options).GetHashCode();
    }

    public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
    {
        var text = NHibernateUtil.String.NullSafeGet(rs, names, session, owner) as string;
        return string.IsNullOrEmpty(text) ? null : JsonSerializer.Deserialize<T>(text, options);
    }

    public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
    {
        ((IDataParameter)cmd.Parameters[index]).Value =
            value == null ? DBNull.Value : JsonSerializer.Serialize(value, typeof(T), options);
    }

    public object DeepCopy(object value)
    {
        return value == null ? null : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, typeof(T), options), options);
    }

    public object Replace(object original, object target, object owner)
    {
        return DeepCopy(original);
    }

    public object Assemble(object cached, object owner)
    {
        return DeepCopy(cached);
    }

    public object Disassemble(object value)
    {
        return DeepCopy(value);
    }
}
