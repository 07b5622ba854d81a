using System;

namespace VeltaZa.QueryLanguage;

/// <summary>
/// Represents a recognized token within a text.
/// </summary>
[Serializable]
internal class TransformTokenDto
{
    /// <summary>
    /// Gets the recognition error message, if any.
    /// </summary>
    public string? Message { get; init; }

    /// <summary>
    /// Gets the recognized text.
    /// </summary>
    public string? Text { get; init; }

    /// <summary>
    /// Gets the code invoked.
    /// </summary>
    public string? Code { get; init; }

    /// <summary>
    /// Gets the invocation index, when applicable.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Gets the text offset.
    /// </summary>
    public Offset? TextOffset { get; set; }

    /// <summary>
    /// Gets the code offset.
    /// </summary>
    public Offset? CodeOffset { get; set; }
}
