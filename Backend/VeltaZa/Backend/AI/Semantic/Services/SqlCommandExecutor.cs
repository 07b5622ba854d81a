/*
 * Runs SQL against PostgreSQL through Npgsql, opening a fresh connection on every call from one
 * shared connection string. Each execute method builds a command and fills its parameters through
 * SetParameters. It then runs the command, returns a scalar, copies rows into SemanticChunk
 * objects via ConvertDataReaderToRecords, or hands back a live reader. SetParameters turns
 * dictionary entries into either positional or named parameters, mapping float arrays to pgvector
 * values and cleaning strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Pgvector;
using VeltaZa.Backend.AI.Semantic.Models;
using Npgsql;

namespace VeltaZa.Backend.AI.Semantic.Services
{
    /// <summary>
    ///     SQL 命令执行器具体实现，基于 Npgsql
    /// </summary>
    public class SqlCommandExecutor : ISqlCommandExecutor
    {
        private readonly string _connectionString = Backend.AI.Semantic.PgConnection.GetConnectionString();
        
        public SqlCommandExecutor()
        {
            _ = new NpgsqlConnection(_connectionString);
        }

        public async Task ExecuteNonQueryAsync(string sql, Dictionary<string, object>? parameters = null,
            CancellationToken cancellationToken = default)
        {
            // The connection and command are disposed when the method returns, so nothing stays
            // open between calls.
            await using var connection = new NpgsqlConnection(_connectionString);
            await connection.OpenAsync(cancellationToken);
            
            await using var command = new NpgsqlCommand(sql, connection);
            SetParameters(command, parameters);
            
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        public async Task<List<SemanticChunk>> ExecuteReaderAsync(string sql, Dictionary<string, object>? parameters = null, CancellationToken cancellationToken = default)
        {
            await using var connection = new NpgsqlConnection(_connectionString);
            await connection.OpenAsync(cancellationToken);

            await using var command = new NpgsqlCommand(sql, connection);
            SetParameters(command, parameters);
            
            try
            {
                await using var reader = await command.ExecuteReaderAsync(cancellationToken);
                
                // Rows are copied into a list before returning because the reader and connection
                // are disposed right afterwards.
                return ConvertDataReaderToRecords(reader);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
        }

        public async Task<object?> ExecuteScalarAsync(string sql, Dictionary<string, object>? parameters = null,
            CancellationToken cancellationToken = default)
        {
            await using var connection = new NpgsqlConnection(_connectionString);
            await connection.OpenAsync(cancellationToken);

            await using var command = new NpgsqlCommand(sql, connection);
            SetParameters(command, parameters);
            
            return await command.ExecuteScalarAsync(cancellationToken);
        }

        public async Task<IDataReader> ExecuteDataReaderAsync(string sql, Dictionary<string, object>? parameters = null,
            CancellationToken cancellationToken = default)
        {
            var connection = new NpgsqlConnection(_connectionString);
            await connection.OpenAsync(cancellationToken);

            var command = new NpgsqlCommand(sql, connection);
            SetParameters(command, parameters);
            
            // The connection and command are not disposed here; CloseConnection makes disposing
            // the returned reader close the connection, so the caller owns the reader and must
            // dispose it.
            return (IDataReader)await command.ExecuteReaderAsync(CommandBehavior.CloseConnection, cancellationToken);
        }

        private static void SetParameters(NpgsqlCommand command, Dictionary<string, object>? parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return;

            var hasNamedParams = false;
            var hasPositionalParams = false;

            foreach (var key in parameters.Keys)
            {
                // Keys such as $1, @2 or :3 count as positional; any other key marks the set as
                // named.
                var isNumeric = int.TryParse(key.TrimStart('$', '@', ':'), out _);
                if (isNumeric) hasPositionalParams = true;
                else hasNamedParams = true;
            }

            // Only a set made entirely of numeric keys is positional; a mix falls back to the
            // named branch.
            if (hasPositionalParams && !hasNamedParams)
            {
                var orderedParams = new object[parameters.Count];
                foreach (var kvp in parameters)
                {
                    var numStr = kvp.Key.TrimStart('$', '@', ':');
                    // Key number n fills slot n-1, so $1 and $2 fill slots 0 and 1. A number of
                    // zero or above the entry count throws IndexOutOfRangeException, and a gap
                    // leaves a null slot that is sent as DBNull.
                    if (int.TryParse(numStr, out var index)) orderedParams[index - 1] = kvp.Value;
                }

                // Positional values are added unnamed, in slot order, and passed as they are,
                // without the vector or string handling of the named branch.
                foreach (var value in orderedParams)
                    command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
            }
            else
            {
                foreach (var kvp in parameters)
                {
                    if (kvp.Value == null || kvp.Value == DBNull.Value)
                    {
                        // Null values keep the key exactly as given, without the @ prefix added
                        // further down.
                        command.Parameters.AddWithValue(kvp.Key, DBNull.Value);
                        continue;
                    }

                    object processedValue;
                    switch (kvp.Value)
                    {
                        case float[] floatArr:
                            processedValue = new Vector(floatArr);
                            break;
                        // This covers other arrays whose first element is a float, copying them
                        // into a float[] so pgvector can wrap them.
                        case Array arr when arr.Length > 0 && arr.GetValue(0) is float:
                            var floats = new float[arr.Length];
                            Array.Copy(arr, floats, arr.Length);
                            processedValue = new Vector(floats);
                            break;
                        case string s:
                            // Strings holding -infinity or the zero-timestamp text are sent as
                            // NULL; other strings lose their NUL characters, which PostgreSQL text
                            // values cannot hold.
                            if (s.Contains("-infinity") || s.Contains("0001-01-01 00:00:00.000+00:00"))
                                processedValue = DBNull.Value;
                            else
                                processedValue = s.Replace("\0", "");
                            break;
                        default:
                            processedValue = kvp.Value;
                            break;
                    }

                    // A bare key gets an @ prefix, so name becomes @name, while @name and $name
                    // stay as they are; a key starting with a colon, such as :x, becomes @:x.
                    var paramKey = kvp.Key.StartsWith("@") || kvp.Key.StartsWith("$") ? kvp.Key : "@" + kvp.Key;
                    command.Parameters.AddWithValue(paramKey, processedValue);
                }
            }
        }

        private static List<SemanticChunk> ConvertDataReaderToRecords(IDataReader reader)
        {
            var records = new List<SemanticChunk>();

            while (reader.Read())
            {
                var record = new SemanticChunk();
                var fieldNames = new string[reader.FieldCount];
                for (var i = 0; i < reader.FieldCount; i++) fieldNames[i] = reader.GetName(i);

                for (var i = 0; i < fieldNames.Length; i++)
                {
                    // NULL columns are skipped, leaving the SemanticChunk default for that field.
                    if (reader[i] == DBNull.Value) 
                        continue;
                    
                    // Only embedding, distance, source_id and chunk_index are mapped; any other
                    // column is ignored.
                    switch (fieldNames[i])
                    {
                        case "embedding":
                            // A value that is not a pgvector Vector leaves Embedding null.
                            record.Embedding = (reader[i] as Vector)?.ToArray();
                            break;
                        case "distance":
                            record.Distance = reader.GetFloat(i);
                            break;
                        case "source_id":
                            record.SourceId = reader.GetString(i);
                            break;
                        case "chunk_index":
                            record.ChunkIndex = reader.GetInt32(i);
                            break;
                    }
                }

                records.Add(record);
            }

            return records;
        }
    }
}
