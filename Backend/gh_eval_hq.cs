using System.Diagnostics;

#nullable enable

/// <summary>
/// A document together with its state, info and the query it came from.
/// </summary>
[DebuggerDisplay("DocumentInfo={ContentInfo}, State={State}")]
internal class QueryDocument : ContentDocument
{
    private gh_eval_h0 state;

    private readonly gh_eval_jb contentInfo;

    private readonly string query;

    /// <summary>
    /// Only the state can change after construction; the info and query are readonly.
    /// </summary>
    public gh_eval_h0 State
    {
        get => state;
        set => state = value;
    }

    public gh_eval_jb ContentInfo => contentInfo;

    /// <summary>
    /// The query which resulted in the creation of the document.
    /// </summary>
    public string Query => query;

    /// <summary>
    /// Creates a document.
    /// </summary>
    /// <param name="content">The content of the document.</param>
    /// <param name="state">The state of the document.</param>
    /// <param name="contentInfo">The info of the document.</param>
    /// <param name="query">The query of the document.</param>
    /// <param name="properties">The properties of the document.</param>
    public QueryDocument(TextContent content, gh_eval_h0 state, gh_eval_jb contentInfo, string query, gh_eval_hh? properties = null) : base(content, properties) {
        State = state;
        this.contentInfo = contentInfo;
        this.query = query;
    }
}
