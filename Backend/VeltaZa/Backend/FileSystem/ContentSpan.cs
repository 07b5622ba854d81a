/*
 * Holds the mutable state of a stretch of content between a start and an end anchor, with its
 * index range and source, all of which can be changed after construction.
 */
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// State of a marked stretch of content between two anchors.
/// </summary>
internal class ContentSpan {
    /// <summary>
    /// IsOpen and IsResolved start false, and Format keeps its default value until it is set.
    /// </summary>
    public ContentSpan(ContentAnchor startAnchor, ContentAnchor endAnchor, int startIndex, int endIndex, ContentSource source) {
        Source = source;
        StartAnchor = startAnchor;
        EndAnchor = endAnchor;
        StartIndex = startIndex;
        EndIndex = endIndex;
    }

    public bool IsOpen { get; set; }

    public int StartIndex { get; set; }

    public int EndIndex { get; set; }

    public ContentSource Source { get; set; }

    public ContentFormat Format { get; set; }

    public ContentAnchor StartAnchor { get; set; }

    public ContentAnchor EndAnchor { get; set; }

    public bool IsResolved { get; set; }
}
