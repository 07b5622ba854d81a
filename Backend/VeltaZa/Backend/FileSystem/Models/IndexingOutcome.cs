using System;

namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// Outcome of an indexing operation
/// </summary>
internal readonly struct IndexingOutcome
{
    /// <summary>
    /// Error that stopped the operation
    /// </summary>
    public readonly Exception Error;

    /// <summary>
    /// Resulting state
    /// </summary>
    public readonly IndexingState State;

    /// <summary>
    /// Message
    /// </summary>
    public readonly string Message;

    public IndexingOutcome(in IndexingState state)
    {
        Error = null;
        State = state;
        Message = null;
    }

    public IndexingOutcome(in IndexingState state, in string message)
    {
        Error = null;
        State = state;
        Message = message;
    }

    /// <summary>
    /// Only this constructor sets Error, and it always sets the Error state with no message, so a
    /// non-null Error implies State is Error.
    /// </summary>
    public IndexingOutcome(Exception error)
    {
        Message = null;
        State = IndexingState.Error;
        Error = error;
    }
}
