namespace VeltaZa.Backend.AI.Semantic.Execution;

/// <summary>
/// What an AI workflow of the self-test exercises.
/// </summary>
internal enum AiWorkflowKind
{
    /// <summary>The AI devices and the AI setting.</summary>
    Device = 0,

    /// <summary>The AI models the back end finds (face recognition, image tagging).</summary>
    Models = 1,
}
