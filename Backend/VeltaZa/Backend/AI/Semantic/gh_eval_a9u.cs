/*
 * Holds one retrieved text chunk with its relevance score and compares results by value across id,
 * knowledge id, sequence, text and score.
 */
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.Model.Search;

namespace VeltaZa.Backend.AI.Semantic;

internal class QueryResult : IEquatable<QueryResult>
{
	public readonly double Relevance;

	public readonly string Id;

	public readonly string KnowledgeId;

	public readonly int Sequence;

	public readonly string Text;

	/// <summary>
	/// Derives KnowledgeId and Sequence by parsing the chunk id with ChunkId; Relevance is not set
	/// here and stays 0.
	/// </summary>
	public QueryResult(KnowledgeChunk chunk)
	{
		string id = chunk.Id;
		Id = id;
		ChunkId chunkId = new ChunkId(id);
		KnowledgeId = chunkId.KnowledgeId;
		Sequence = chunkId.Sequence;
		Text = chunk.Text;
	}

	public QueryResult(string id, string knowledgeId, int sequence, string text, double relevance)
	{
		Relevance = relevance;
		Id = id;
		KnowledgeId = knowledgeId;
		Sequence = sequence;
		Text = text;
	}

	/// <summary>
	/// Text is left out of the hash, which stays consistent with Equals because equal results
	/// always share every hashed field.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCode.Combine(Id, KnowledgeId, Sequence, Relevance);
	}

	public static bool operator ==(QueryResult left, QueryResult right)
	{
		return left is null ? right is null : left.Equals(right);
	}

	public static bool operator !=(QueryResult left, QueryResult right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (obj is QueryResult other)
		{
			return Equals(other);
		}
		return false;
	}

	public bool Equals(QueryResult other)
	{
		if (other is null)
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		// double.Equals is used, so two NaN scores compare equal, unlike with ==.
		return Id == other.Id
			&& KnowledgeId == other.KnowledgeId
			&& Sequence == other.Sequence
			&& Text == other.Text
			&& Relevance.Equals(other.Relevance);
	}
}
