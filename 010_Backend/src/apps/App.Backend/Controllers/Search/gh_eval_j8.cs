/// <summary>
/// How a field expression's text is matched (gh_eval_j8, PatternSearchType of the Study generation).
/// </summary>
internal enum gh_eval_j8
{
    Default,
    MatchPhrase
}
