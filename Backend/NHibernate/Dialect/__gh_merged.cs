/*
 * Wraps an Npgsql data reader so that columns can be looked up by a double-quoted name, and
 * declares a vector parameter type built on NpgsqlType. The wrapper forwards every read,
 * navigation and metadata call to the inner reader unchanged. Only the two name-based lookups pass
 * the name through Unquote first, so a quoted identifier such as "Total" resolves to the column
 * Total. The vector type pairs a DbType cast from an integer with an Npgsql array-of-real type.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using NHibernate.Extensions.Npgsql;
using NpgsqlTypes;
using Npgsql;

/// <summary>
/// Owns the wrapped reader, so disposing this wrapper disposes it too. Column names from GetName
/// come back exactly as the inner reader gives them and are not re-quoted.
/// </summary>
internal class QuotedNameDataReader(NpgsqlDataReader reader) : DbDataReader
{
   private readonly NpgsqlDataReader innerReader = reader;

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private static string Unquote(string name)
   {
      // Strips exactly one pair of surrounding quotes: "Id" with its quotes becomes Id. A lone
      // quote character (length 1), or a name quoted on one side only, is returned unchanged, and
      // inner quotes are kept. A null name throws here.
      if (name.Length >= 2 && name[0] == '"' && name[^1] == '"')
      {
         return name.Substring(1, name.Length - 2);
      }

      return name;
   }

   public override bool GetBoolean(int ordinal)
   {
      return innerReader.GetBoolean(ordinal);
   }

   public override byte GetByte(int ordinal)
   {
      return innerReader.GetByte(ordinal);
   }

   public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
   {
      return innerReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
   }

   public override char GetChar(int ordinal)
   {
      return innerReader.GetChar(ordinal);
   }

   public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
   {
      return innerReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
   }

   public override string GetDataTypeName(int ordinal)
   {
      return innerReader.GetDataTypeName(ordinal);
   }

   public override DateTime GetDateTime(int ordinal)
   {
      return innerReader.GetDateTime(ordinal);
   }

   public override decimal GetDecimal(int ordinal)
   {
      return innerReader.GetDecimal(ordinal);
   }

   public override double GetDouble(int ordinal)
   {
      return innerReader.GetDouble(ordinal);
   }

   public override Type GetFieldType(int ordinal)
   {
      return innerReader.GetFieldType(ordinal);
   }

   public override float GetFloat(int ordinal)
   {
      return innerReader.GetFloat(ordinal);
   }

   public override Guid GetGuid(int ordinal)
   {
      return innerReader.GetGuid(ordinal);
   }

   public override short GetInt16(int ordinal)
   {
      return innerReader.GetInt16(ordinal);
   }

   public override int GetInt32(int ordinal)
   {
      return innerReader.GetInt32(ordinal);
   }

   public override long GetInt64(int ordinal)
   {
      return innerReader.GetInt64(ordinal);
   }

   public override string GetName(int ordinal)
   {
      return innerReader.GetName(ordinal);
   }

   /// <summary>
   /// After unquoting, case and matching rules are those of the inner reader.
   /// </summary>
   public override int GetOrdinal(string name)
   {
      return innerReader.GetOrdinal(Unquote(name));
   }

   public override string GetString(int ordinal)
   {
      return innerReader.GetString(ordinal);
   }

   public override object GetValue(int ordinal)
   {
      return innerReader.GetValue(ordinal);
   }

   public override int GetValues(object[] values)
   {
      return innerReader.GetValues(values);
   }

   public override bool IsDBNull(int ordinal)
   {
      return innerReader.IsDBNull(ordinal);
   }

   public override int FieldCount => innerReader.FieldCount;

   public override object this[int ordinal] => innerReader[ordinal];

   /// <summary>
   /// Uses the same unquoting as GetOrdinal, so both name lookups agree.
   /// </summary>
   public override object this[string name] => innerReader[Unquote(name)];

   public override int RecordsAffected => innerReader.RecordsAffected;

   public override bool HasRows => innerReader.HasRows;

   public override bool IsClosed => innerReader.IsClosed;

   public override bool NextResult()
   {
      return innerReader.NextResult();
   }

   public override bool Read()
   {
      return innerReader.Read();
   }

   public override int Depth => innerReader.Depth;

   public override void Close()
   {
      innerReader.Close();
   }

   /// <summary>
   /// The inner reader is disposed only on an explicit dispose, not on the finalizer path, and this
   /// happens before base cleanup runs.
   /// </summary>
   protected override void Dispose(bool disposing)
   {
      if (disposing)
      {
         innerReader.Dispose();
      }

      base.Dispose(disposing);
   }

   public override IEnumerator GetEnumerator()
   {
      return innerReader.GetEnumerator();
   }
}
#nullable enable
namespace NHibernate.Dialect
{
   [Serializable]
   internal class VectorSqlType : NpgsqlType
   {
      /// <summary>
      /// This is not a named DbType member. The constructor passes this same value together with
      /// VectorNpgsqlDbType, so the constants and the base registration must be kept in step.
      /// </summary>
      public const DbType VectorDbType = (DbType)1100;

      public const NpgsqlDbType VectorNpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Real;

      public VectorSqlType()
         : base(
            (DbType)1100,
            NpgsqlDbType.Array | NpgsqlDbType.Real)
      {
      }
   }
}
#nullable restore
