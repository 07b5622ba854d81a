/*
 * Search-facing copy of a query result with the same value equality, plus a settable highlighted
 * form of the text that plays no part in equality or hashing.
 */
using VeltaZa.Backend.FileSearch.Semantic;

namespace VeltaZa.Backend.AI.Semantic;

[AutoMapFrom(typeof(QueryResult))]
internal class QueryResultKnowledgeSearch : IEquatable<QueryResultKnowledgeSearch>
{
	public QueryResultKnowledgeSearch(string id, string knowledgeId, int sequence, string text, double relevance)
	{
		Relevance = relevance;
		Id = id;
		KnowledgeId = knowledgeId;
		Sequence = sequence;
		Text = text;
	}

	public double Relevance { get; init; }

	public string Id { get; init; }

	public string KnowledgeId { get; init; }

	public int Sequence { get; init; }

	/// <summary>
	/// Text is settable and takes part in Equals but not in the hash, so changing it alters which
	/// results compare equal without changing the hash code.
	/// </summary>
	public string Text { get; set; }

	public string HighlightedText { get; set; }

	public override int GetHashCode()
	{
		return HashCode.Combine(Id, KnowledgeId, Sequence, Relevance);
	}

	public static bool operator ==(QueryResultKnowledgeSearch left, QueryResultKnowledgeSearch right)
	{
		return left is null ? right is null : left.Equals(right);
	}

	public static bool operator !=(QueryResultKnowledgeSearch left, QueryResultKnowledgeSearch right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (obj is QueryResultKnowledgeSearch other)
		{
			return Equals(other);
		}
		return false;
	}

	public bool Equals(QueryResultKnowledgeSearch other)
	{
		if (other is null)
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		// As in the hash, HighlightedText is ignored; NaN relevances compare equal through
		// double.Equals.
		return Id == other.Id
			&& KnowledgeId == other.KnowledgeId
			&& Sequence == other.Sequence
			&& Text == other.Text
			&& Relevance.Equals(other.Relevance);
	}
}
