using System.Net.Http;

namespace VeltaZa.Backend.AI.Semantic.Execution;

/// <summary>
/// A step of an AI workflow of the self-test: one call of a back-end route, which must answer with success (and, where the
/// step names one, without a failure in its answer).
/// </summary>
internal class AiWorkflowStep
{
    public required string Id { get; init; }

    public required string Title { get; init; }

    public HttpMethod Method { get; init; } = HttpMethod.Post;

    /// <summary>The route, relative to the back end's base address.</summary>
    public required string Route { get; init; }

    /// <summary>The dotted path of the answer's failure (e.g. an exception's message), if any: the step fails when it is set.</summary>
    public string FailurePath { get; init; }
}
