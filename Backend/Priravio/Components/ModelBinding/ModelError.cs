/*
 * Holds one binding error as an exception, a message or both. Values are set only through a
 * constructor or an init accessor and are read-only afterwards.
 */
namespace Priravio.Components.ModelBinding;

[Serializable]
internal class ModelError
{
    public ModelError()
    {
    }

    public ModelError(Exception exception)
    {
        Exception = exception;
    }

    public ModelError(string errorMessage)
    {
        ErrorMessage = errorMessage;
    }

    public ModelError(Exception exception, string errorMessage)
    {
        Exception = exception;
        ErrorMessage = errorMessage;
        // Only this overload rejects the case where both arguments are null. The fields are
        // assigned before the check, but the throw discards the instance.
        if (exception is null && errorMessage is null)
            throw new ArgumentNullException(nameof(exception), @"You must specify either an exception or an error message.");
    }

    public Exception Exception
    {
        get => _exception;
        init => _exception = value;
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        init => _errorMessage = value;
    }

    private readonly Exception _exception;

    private readonly string _errorMessage;
}
