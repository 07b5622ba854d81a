/*
 * Stores a value of type T in one text (CLOB) column as JSON for NHibernate, using Newtonsoft.Json
 * with one settings object shared by every instance for the same T. Reads fetch the column as a
 * string, turn NULL or empty text into null, and otherwise deserialize it. Writes send DBNull for
 * null or an empty enumerable and otherwise send the serialized text. Copying for snapshots,
 * merges and the cache goes through DeepCopy.
 */
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;
using Priravio.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

/// <summary>
/// 基于数据库为JSON存储，使用 Newtonsoft.Json 序列化的通用UserType类型
/// SQL中请使用 nclob 定义数据类型
/// </summary>
internal sealed class UserTypeJson<T>:IUserType
{
    /// <summary>
    /// Static per closed generic type, so changing DefaultSetting affects every later read, write
    /// and copy for this T.
    /// </summary>
    static JsonSerializerSettings _defaultSetting = SerializesSetting.Default();
    static readonly SqlType[] sqlTypes = { NHibernateUtil.StringClob.SqlType };

    static readonly Type returnedType = typeof(T);

    public static JsonSerializerSettings DefaultSetting
    {
        get { return _defaultSetting; }
        set { _defaultSetting = value; }
    }

    bool IUserType.Equals(object x, object y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return x.Equals(y);
    }

    int IUserType.GetHashCode(object x)
    {
        return x.GetHashCode();
    }

    public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
    {
        var value = NHibernateUtil.String.NullSafeGet(rs, names, session, owner);

        if (value == null)
        {
            return null;
        }

        var str = value.ToString();

        // Empty text is treated like NULL, so an empty column yields null instead of a
        // deserialization error.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        try
        {
            return JsonConvert.DeserializeObject<T>(str, _defaultSetting);
        }
        catch (Exception ex)
        {
            // The first column name and the raw text go into the exception.
            throw new UserTypeDataException(names[0], str, "Error on JSON Deserialize to Type " + typeof(T).FullName + " ," + ex.Message, ex);
        }
    }

    public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
    {
        // Covariance means a List<string> matches here but a List<int> does not. An empty match is
        // stored as NULL and reads back as null, not as an empty collection.
        if (value is IEnumerable<object> ss)
        {
            if (ss == null || ss.Count() == 0)
            {
                ((IDataParameter)cmd.Parameters[index]).Value = DBNull.Value;
                return;
            }
        }
        if (value == null)
        {
            ((IDataParameter)cmd.Parameters[index]).Value = DBNull.Value;
            return;
        }
        string j;
        try
        {
            j = JsonConvert.SerializeObject(value, _defaultSetting);
        }
        catch (Exception ex)
        {
            throw new UserTypeDataException("Error Serialize " + typeof(T).FullName + " to JSON for Parameter " + cmd.Parameters[index].ParameterName + ex.Message, ex);
        }
        ((IDataParameter)cmd.Parameters[index]).Value = j;
    }

    public object DeepCopy(object value)
    {

        if (value == null)
        {
            return null;
        }

        // How deep this copy goes depends on T's own Clone.
        if (value is ICloneable cloneable)
        {
            return cloneable.Clone();
        }

        // The round trip builds a new T, but members the settings skip are lost from the copy.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, _defaultSetting), _defaultSetting);

    }

    public object Replace(object original, object target, object owner)
    {
        // The target is ignored, and a fresh copy of the original is returned.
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

    public SqlType[] SqlTypes => sqlTypes;

    public Type ReturnedType => returnedType;

    public bool IsMutable
    {
        get { return true; }
    }
}
