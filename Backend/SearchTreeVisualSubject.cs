using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A visual subject leaf of a search tree: the face (tz_AI_Face) whose pictures are looked for, as the face recognition's
/// faces list names it.
/// </summary>
internal class SearchTreeVisualSubject
{
    public string Id { get; set; }

    public VisualSubjectKind Kind { get; set; }

    public string DisplayName { get; set; }

    public VisualSubjectMatchMode SearchMode { get; set; }
}
