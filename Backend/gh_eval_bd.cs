/// <summary>
/// Stores a settable error message string; it stays null until something assigns it.
/// </summary>
internal class gh_eval_bd
{
    private string _lastErrorMessage;

    public string LastErrorMessage
    {
        get
        {
            return _lastErrorMessage;
        }
        set
        {
            _lastErrorMessage = value;
        }
    }
}
