/*
 * Provides text embedding through an injected API, plus the data shapes that carry batches of
 * inputs for semantic search. The embedder wraps the given texts in a request, awaits the API and
 * hands back the response's vectors. The batch set bundles batches with their count and largest
 * token length, and owns a buffer that it releases on disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Text.Split;

namespace VeltaZa.Backend.AI.Semantic;

internal class SemanticSearchEmbeddingRequest {
	public SemanticSearchEmbeddingRequest( IList<string> texts)
	{
		Texts = texts;
	}

	public IList<string> Texts { get; set; }
}

internal class SemanticSearchEmbeddingResponse {
	public float[][] Embeddings { get; set; }
}

internal class SemanticSearchEmbedder {
	private readonly ISemanticEmbeddingApi	api;

	public SemanticSearchEmbedder( ISemanticEmbeddingApi api)
	{
		this.api = api;
	}

	public async Task<float[][]> EmbedTextsAsync( IList<string> texts, CancellationToken ct = default)
	{
		SemanticSearchEmbeddingResponse response = await api.EmbedAsync(new SemanticSearchEmbeddingRequest(texts));
		return response.Embeddings;
	}

	public async Task<float[]> EmbedTextAsync( string text, CancellationToken ct = default)
	{
		SemanticSearchEmbeddingResponse response = await api.EmbedAsync(new SemanticSearchEmbeddingRequest(new string[] { text }));
		// Sends a one-element request and keeps the first vector, so an empty response makes First
		// throw InvalidOperationException.
		return response.Embeddings.First();
	}
}

[DebuggerDisplay("BatchCount={BatchCount}, MaxTokenLength={MaxTokenLength}")]
internal struct SemanticSearchBatchSet : IDisposable {
	public IEnumerable<SemanticSearchBatch>	Batches;

	public int	BatchCount;

	public int	MaxTokenLength;

	private SemanticSearchBatchBuffer	buffer;

	public SemanticSearchBatchSet( IEnumerable<SemanticSearchBatch> batches, int batchCount, int maxTokenLength, SemanticSearchBatchBuffer buffer)
	{
		Batches = batches;
		BatchCount = batchCount;
		MaxTokenLength = maxTokenLength;
		this.buffer = buffer;
	}

	/// <summary>
	/// Releases the buffer first, then disposes the batches only when the enumerable itself
	/// implements IDisposable, as a compiler-generated iterator does.
	/// </summary>
	public void Dispose()
	{
		buffer.Dispose();
		(Batches as IDisposable)?.Dispose();
	}
}

internal class SemanticSearchFragments {
	/// <summary>
	/// Each string becomes one StringFragment, and ToArray gives a fixed-size list; the cast
	/// selects the IList overload rather than recursing.
	/// </summary>
	public SemanticSearchFragments( IEnumerable<string> texts) : this((IList<StringFragment>)texts.Select(text => new StringFragment(text)).ToArray())
	{
	}

	public SemanticSearchFragments( IList<StringFragment> fragments)
	{
		Fragments = fragments;
	}

	public IList<StringFragment> Fragments { get; set; }
}

[DebuggerDisplay("Input={Input.Text.Text}, Index={Index}")]
internal struct SemanticSearchBatchContext {
	public int	Index;

	public SemanticSearchInput	Input;

	public SemanticSearchBatcher.Slot	Slot;

	public SemanticSearchBatchContext( int index, SemanticSearchInput input, SemanticSearchBatcher.Slot slot)
	{
		Index = index;
		Input = input;
		Slot = slot;
	}
}
