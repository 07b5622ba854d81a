namespace VeltaZa.Backend.Startup;

/// <summary>
/// The outcome of a successful database boot: the profile's database and its session factory.
/// </summary>
internal class gh_eval_bdd
{
    public gh_eval_bdd(gh_eval_bdm database)
    {
        Database = database;
    }

    public gh_eval_bdm Database { get; }
}
