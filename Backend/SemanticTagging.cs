/// <summary>
/// The semantic tagging of files (the search controller's SemanticTagging): its search source's name, under which the controller
/// answers semantic results. No tagging model is built in this program (the semantic indexing is 035's).
/// </summary>
internal class SemanticTagging
{
    public static string GetSourceName()
    {
        return "Semantic";
    }
}
