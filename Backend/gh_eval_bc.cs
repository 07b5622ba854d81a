/// <summary>
/// Holds one settable gh_eval_bd reference and does no validation; the reference stays null until
/// assigned.
/// </summary>
internal class gh_eval_bc
{
    private gh_eval_bd _database;

    public gh_eval_bd Database
    {
        get
        {
            return _database;
        }
        set
        {
            _database = value;
        }
    }
}
