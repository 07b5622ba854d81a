/*
 * Holders for the values filled into a query: the question, keywords, prompting mode and
 * collection selector, with QueryText wrapping each string.
 */
using System.Diagnostics;
using VeltaZa.Backend.FileSearch.Semantic;

namespace VeltaZa.Backend.AI.Semantic;

[DebuggerDisplay("Ask = {Ask}, Keywords = {Keywords}, CollectionSelector = {CollectionSelector}")]
internal class QueryPlaceholders
{
	public QueryPlaceholders() { }

	internal QueryPlaceholders(ICollectionSelector collectionSelector = null, string[] keywords = null)
	{
		CollectionSelector = collectionSelector;
		// A null keyword array stays null rather than becoming empty; each string becomes its own
		// QueryText.
		Keywords = keywords?.Select(new Func<string, QueryText>(static (string text) => new(text)))?.ToArray();
	}

	internal ICollectionSelector CollectionSelector { get; set; }

	public QueryText Ask { get; set; }

	public PromptingMode Mode{ get; set; }

	public QueryText[] Keywords{ get; set; }
}

[DebuggerDisplay("Text = {Text}")]
internal class QueryText
{
	public QueryText() { }

	public QueryText(string text)
	{
		Text = text;
	}

	public string Text { get; set; }

	/// <summary>
	/// Returns Text, which is null when the parameterless constructor was used and Text was never
	/// set.
	/// </summary>
	public override string ToString()
	{
		return Text;
	}
}
