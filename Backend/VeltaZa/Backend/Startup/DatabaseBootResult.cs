using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// The outcome of a successful database boot: the profile's database and its session factory.
/// </summary>
internal class DatabaseBootResult
{
    public DatabaseBootResult(DatabaseEvalResult database)
    {
        Database = database;
    }

    public DatabaseEvalResult Database { get; }
}
