namespace VeltaZa.Backend.Authoring.Models;

/// <summary>
/// Represents an exception related to a Passage, including the passage path, severity and category.
/// </summary>
public class PassageException : Exception
{
    /// <summary>
    /// Readonly fields: path, severity and category are fixed once a constructor returns.
    /// </summary>
    private readonly string? _passagePath;

    /// <summary>
    /// Gets the identifier or path of the Passage that caused the exception.
    /// </summary>
    public string? PassagePath => _passagePath;

    /// <summary>
    /// Stays null unless the five-argument constructor is used.
    /// </summary>
    private readonly object? _severity;

    /// <summary>
    /// Gets the severity level of the exception.
    /// </summary>
    public object? Severity => _severity;

    /// <summary>
    /// Like severity, this is only ever set by the five-argument constructor and otherwise reads
    /// null.
    /// </summary>
    private readonly object? _category;

    /// <summary>
    /// Gets the category that describes the nature of the exception.
    /// </summary>
    public object? Category => _category;

    /// <summary>
    /// Initializes a new instance of the <see cref="PassageException"/> class with the specified error message and Passage path.
    /// </summary>
    /// <param name="passagePath">The path or identifier of the Passage associated with the exception.</param>
    /// <param name="message">The error message that describes the exception.</param>
    public PassageException(string passagePath, string message)
        : base(message)
    {
        // This overload leaves severity and category null, so callers must handle null on both
        // properties.
        _passagePath = passagePath;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PassageException"/> class with the specified error message, inner exception, and Passage path.
    /// </summary>
    /// <param name="passagePath">The path or identifier of the Passage associated with the exception.</param>
    /// <param name="message">The error message that describes the exception.</param>
    /// <param name="innerException">The exception that caused the current exception.</param>
    public PassageException(string passagePath, string message, Exception innerException) : base(message, innerException)
    {
        // Keeps the inner exception but still leaves severity and category null.
        _passagePath = passagePath;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PassageException"/> class with the specified error message, inner exception, Passage path, severity, and category.
    /// </summary>
    /// <param name="passagePath">The path or identifier of the Passage associated with the exception.</param>
    /// <param name="message">The error message that describes the exception.</param>
    /// <param name="innerException">The exception that caused the current exception.</param>
    /// <param name="severity">The severity level of the exception.</param>
    /// <param name="category">The category that describes the nature of the exception.</param>
    public PassageException(string passagePath, string message, Exception innerException, object? severity, object? category)
        : base(message, innerException)
    {
        // The only constructor that sets all three values; severity and category may still be
        // passed as null.
        _passagePath = passagePath;
        _severity = severity;
        _category = category;
    }
}
