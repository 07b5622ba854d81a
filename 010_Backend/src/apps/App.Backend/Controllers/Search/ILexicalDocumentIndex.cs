/// <summary>
/// The lexical document index the search controller takes (its gh_eval_a5t, 003 LuceneDocumentIndex, which waits for its own missing types; see the README). The controller calls none of its members.
/// </summary>
internal interface ILexicalDocumentIndex
{
}
