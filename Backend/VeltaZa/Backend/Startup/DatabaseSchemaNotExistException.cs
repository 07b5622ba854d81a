using System;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// The profile's database server runs, but the program's database is not there: the boot sets it up again.
/// </summary>
[Serializable]
internal class DatabaseSchemaNotExistException : Exception
{
    public DatabaseSchemaNotExistException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
