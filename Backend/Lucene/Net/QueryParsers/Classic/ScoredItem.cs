/*
 * Attaches a score and an optional label and description to a model value; both text fields are
 * null when omitted.
 */
namespace Lucene.Net.QueryParsers.Classic;

[System.Diagnostics.DebuggerDisplay("Model={Model},Score={Score}")]
internal readonly struct ScoredItem<T>
{
	public readonly T Model;

	public readonly float Score;

	public readonly string Label;

	public readonly string Description;

	public ScoredItem(T model, float score, string label = null, string description = null)
	{
		Model = model;
		Score = score;
		Label = label;
		Description = description;
	}
}
