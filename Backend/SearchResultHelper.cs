/// <summary>
/// The result helper the search result composer (gpm.cs SearchResultComposer) takes from its scope and hands to the
/// mapping of each hit (SearchResultRules). Declared nowhere; nothing calls its members.
/// </summary>
internal class SearchResultHelper
{
}
