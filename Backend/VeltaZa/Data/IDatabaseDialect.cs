/*
 * Contract for SQL details that differ between databases: quoting names, escaping literals,
 * formatting parameters, deriving sequence and index names, and classifying provider exceptions.
 */
using System;

namespace VeltaZa.Data;

interface IDatabaseDialect
{
	string QuoteIdentifier(string name);

	bool IsUniqueViolation(Exception exception);

	bool IsConnectionFailure(Exception exception);

	bool IsTimeout(Exception exception);

	string QuoteTable(string name);

	string QuoteColumn(string name);

	string EscapeLiteral(string value);

	string FormatParameter(string name);

	string GetSequenceName(string table);

	string GetIndexName(string table);
}
