/// <summary>
/// Holds an execute result, the expression text and an exception together in one plain object; it
/// does not derive from Exception, and each value can be replaced after construction through its
/// setters.
/// </summary>
internal class @__EvalException
{
    /// <summary>
    /// Stores the three arguments as given, with no null checks, so any of them may be null.
    /// </summary>
    public @__EvalException(
        global::VeltaZa.OS.Abstractions.ExecuteResult result,
        string expression,
        global::System.Exception exception)
    {
        Result = result;
        Expression = expression;
        Exception = exception;
    }

    private global::VeltaZa.OS.Abstractions.ExecuteResult _Result;
    public global::VeltaZa.OS.Abstractions.ExecuteResult Result
    {
        get { return _Result; }
        set { _Result = value; }
    }

    private string _Expression;
    public string Expression
    {
        get { return _Expression; }
        set { _Expression = value; }
    }

    private global::System.Exception _Exception;
    public global::System.Exception Exception
    {
        get { return _Exception; }
        set { _Exception = value; }
    }
}
