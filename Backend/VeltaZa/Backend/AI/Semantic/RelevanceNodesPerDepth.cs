/*
 * Immutable value that pairs a depth with a relevance score and a generic payload of nodes.
 */
namespace VeltaZa.Backend.AI.Semantic;

internal struct RelevanceNodesPerDepth<T>(int depth, double relevance, T nodes)
{
	public readonly int Depth = depth;

	private readonly double relevance = relevance;

	public readonly T Nodes = nodes;

	public readonly double Relevance => relevance;
}
