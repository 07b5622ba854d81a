/// <summary>
/// Knows the tags the image taggers give (IRecognitionTagFinder): whether a word is one of them, all or any of some words, among the
/// models of a search's sources, or of all models when the search names none.
/// </summary>
internal interface IRecognitionTagFinder
{
    bool HasTag(string tag, gh_eval_arm searchContext);

    bool HasAllTags(IEnumerable<string> tags, gh_eval_arm searchContext);

    bool HasAnyTag(IEnumerable<string> tags, gh_eval_arm searchContext);
}
