/*
 * Holds an assembly-level attribute carrying a string, int and bool; a contract resolver that
 * camel-cases JSON property names; and an NHibernate user type that keeps a collection T as JSON
 * text in one CLOB column. On write, a serialized JSON array loses its outer brackets and an empty
 * array becomes NULL; on read, text not opening with '[' or '{' is wrapped back in brackets before
 * deserializing to T.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;
using Newtonsoft.Json.Serialization;
using Priravio.Data;

[System.AttributeUsageAttribute(System.AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class Priravio_Data_Json : System.Attribute
{
    string text;

    bool flag;

    int number;

    /// <summary>
    /// Parameters arrive in the order a, c, b, so the second argument feeds C and the third feeds
    /// B.
    /// </summary>
    public Priravio_Data_Json(string a, int c, bool b)
    {
        this.text = a;
        this.number = c;
        this.flag = b;
    }

    public string A
    {
        get { return this.text; }
    }

    public bool B
    {
        get { return this.flag; }
    }

    public int C
    {
        get { return this.number; }
    }
}

internal sealed class CamelCaseContractResolver : JsonProxyContractResolver
{
    protected override string ResolvePropertyName(string propertyName)
    {
        return ToCamelCase(propertyName);
    }

    protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
    {
        JsonDictionaryContract jsonDictionaryContract = base.CreateDictionaryContract(objectType);
        // An identity resolver keeps dictionary keys exactly as given instead of sending them
        // through ResolvePropertyName.
        jsonDictionaryContract.DictionaryKeyResolver = key => key;
        return jsonDictionaryContract;
    }

    public static string ToCamelCase(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // Strings starting with a non-uppercase character come back unchanged, so already
        // camel-cased names pass through.
        if (!char.IsUpper(value[0]))
        {
            return value;
        }

        PooledStringBuilder stringBuilder = default;
        // Leading uppercase runs are lowered: "ID" gives "id" because the last character has no
        // next one, while in "URLValue" the loop lowers 'U', 'R', 'L' and stops at 'V', whose
        // successor is lowercase.
        for (int index = 0; index < value.Length; index++)
        {
            bool hasNext = index + 1 < value.Length;
            // Index 0 is always lowered, even when the next character is lowercase, as with
            // "Name".
            if (index != 0 && hasNext && !char.IsUpper(value[index + 1]))
            {
                // The rest of the string from this index on is handed to the builder without
                // lowering, and the loop ends.
                stringBuilder.eval_f(value.Substring(index));
                break;
            }

            char c = char.ToLower(value[index], CultureInfo.InvariantCulture);
            stringBuilder.Append(c);
        }

        return stringBuilder.ToString();
    }
}

internal sealed class JsonCollectionUserType<T> : IUserType where T : ICollection
{
    private static readonly SqlType[] sqlTypes;

    private static readonly Type returnedType;

    bool IUserType.Equals(object A_0, object A_1)
    {
        if (ReferenceEquals(A_0, A_1))
        {
            return true;
        }

        if (A_0 == null || A_1 == null)
        {
            return false;
        }

        return A_0.Equals(A_1);
    }

    int IUserType.GetHashCode(object A_0)
    {
        return A_0.GetHashCode();
    }

    public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
    {
        // The column is read as a plain string; NULL and empty text both map to a null collection.
        object value = NHibernateUtil.String.NullSafeGet(rs, names, session, owner);
        if (value == null)
        {
            return null;
        }

        string text = value.ToString();
        if (text == null || text.Length == 0)
        {
            return null;
        }

        string json;
        if (text[0] == '[' || text[0] == '{')
        {
            json = text;
        }
        else
        {
            // Bracket-less storage is rebuilt into an array, dropping one trailing comma: "1,2,"
            // becomes "[1,2]".
            json = "[" + ((text[text.Length - 1] == ',') ? text.Substring(0, text.Length - 1) : text) + "]";
        }

        return JsonExtensions.Deserialize<T>(json);
    }

    public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
    {
        if (value == null)
        {
            ((IDataParameter)cmd.Parameters[index]).Value = DBNull.Value;
            return;
        }

        string text = JsonExtensions.Serialize(value);
        if (text == null || text.Length == 0)
        {
            return;
        }

        // Serialized output that is not an array, such as an object, is stored as is.
        if (text[0] != '[' || text[text.Length - 1] != ']')
        {
            ((IDataParameter)cmd.Parameters[index]).Value = text;
            return;
        }

        // "[]" is stored as NULL, which NullSafeGet reads back as null rather than an empty
        // collection.
        if (text.Length == 2)
        {
            ((IDataParameter)cmd.Parameters[index]).Value = DBNull.Value;
            return;
        }

        ((IDataParameter)cmd.Parameters[index]).Value = text.Substring(1, text.Length - 2);
    }

    public object DeepCopy(object source)
    {
        if (source == null)
        {
            return null;
        }

        return eval_am8.DeepCopy(source);
    }

    /// <summary>
    /// Replace, Assemble and Disassemble all delegate to DeepCopy, so a null input yields null.
    /// </summary>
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

    public SqlType[] SqlTypes
    {
        get
        {
            return sqlTypes;
        }
    }

    public Type ReturnedType
    {
        get
        {
            return returnedType;
        }
    }

    public bool IsMutable
    {
        get
        {
            return true;
        }
    }

    static JsonCollectionUserType()
    {
        // One CLOB column per mapped property, with T reported as the returned type.
        JsonCollectionUserType<T>.sqlTypes = new SqlType[1] { NHibernateUtil.StringClob.SqlType };
        JsonCollectionUserType<T>.returnedType = typeof(T);
    }
}
