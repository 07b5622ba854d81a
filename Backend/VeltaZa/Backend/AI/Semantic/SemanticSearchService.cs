/*
 * Indexes a node's content for semantic search and answers nearest-neighbour queries against that
 * index. Index loads the node, extracts its content and has the tagged-chunk factory segment it.
 * It then converts the extraction response into partial outputs and returns a failure report if
 * any of them have errors. Otherwise it wraps the outputs as embedded chunks, builds segments from
 * them and passes those to the indexing service. Search embeds the query text and looks up
 * neighbours within the requested indexes and nodes, paged by Skip and Amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.Embedding.Contracts;
using VeltaZa.Backend.AI.Embedding.Generator;
using VeltaZa.Backend.AI.Onnx.Info;
using VeltaZa.Backend.ContentExtract;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Indexing.Contracts.Dto;
using VeltaZa.Backend.Indexing.Contracts.SegmentSearch;
using VeltaZa.Backend.Search.Contracts.SemanticSearch;

namespace VeltaZa.Backend.AI.Semantic;

internal class SemanticSearchService
{
    private readonly IContentExtractor _contentExtractor;
    private readonly ISegmentFactory<TaggedChunk> _taggedChunkFactory;
    private readonly IEmbeddedSegmentFactory _embeddedSegmentFactory;
    private readonly ISemanticSearchIndexing _searchIndexing;
    private readonly ISemanticSearchLookup _searchLookup;
    private readonly IIndexRepository _indexRepository;
    private readonly IEmbeddingGenerator _embeddingGenerator;

    public SemanticSearchService(
        IContentExtractor contentExtractor,
        ISegmentFactory<TaggedChunk> taggedChunkFactory,
        IEmbeddedSegmentFactory embeddedSegmentFactory,
        ISemanticSearchIndexing searchIndexing,
        ISemanticSearchLookup searchLookup,
        IIndexRepository indexRepository,
        IEmbeddingGenerator embeddingGenerator)
    {
        _contentExtractor = contentExtractor;
        _taggedChunkFactory = taggedChunkFactory;
        _embeddedSegmentFactory = embeddedSegmentFactory;
        _searchIndexing = searchIndexing;
        _searchLookup = searchLookup;
        _indexRepository = indexRepository;
        _embeddingGenerator = embeddingGenerator;
    }

    public async Task<IndexReport<NodeId?>> Index(IndexNodeSegmentsCommand command)
    {
        // The node id comes from the nested command inside the node change, and every report
        // returned below carries it.
        var updatedNodeId = command.NodeChange.IndexNodeSegmentsCommand.Node.Id;
        var extractionResponse = await ReAssignNodeTaggedChunks(command);

        var partialModelOutputs = PartialElementResponse.FromContentExtractionResponse(extractionResponse);

        if (partialModelOutputs.HasErrors())
        {
            // Each error segment adds one failure entry holding only the node id, and the report's
            // own Extra is left unset. Nothing is written to the index on this path.
            return new IndexReport<NodeId?>()
            {
                Status = IndexReportStatus.Failure,
                Failures = partialModelOutputs.ErrorSegments.Select(e => new IndexReportFailure<NodeId?>()
                {
                    Extra = updatedNodeId,
                }),
            };
        }

        await BuildIndexAndUpdateAssignedEmbeddings(command, partialModelOutputs.OutputPartials);

        return new IndexReport<NodeId?>()
        {
            Status = IndexReportStatus.Success,
            Extra = updatedNodeId,
        };
    }

    private async Task BuildIndexAndUpdateAssignedEmbeddings(
        IndexNodeSegmentsCommand command,
        IList<PartialModelOutput> writes)
    {
        // Each partial output is rebuilt as an embedded chunk with the same text, tag, vectors and
        // metadata. ToList materializes the sequence, so the factory gets a concrete list.
        var result = writes.Select(e => new EmbeddedChunk
        {
            Chunk = new TaggedChunk
            {
                Text = e.Text,
                Tag = e.Tag
            },
            Vectors = e.Vectors,
            Metadata = e.Metadata
        }).ToList();

        var act = _embeddedSegmentFactory.Build(result);

        // A new command is built instead of reusing the caller's one. It keeps the original change
        // type and node but carries the freshly built segments. Indexing dependencies are passed
        // alongside it.
        await _searchIndexing.IndexSegments(new IndexNodeSegmentsCommand()
        {
            NodeChange = new NodeChange(
                command.NodeChange.NodeChangeType,
                command.NodeChange.IndexNodeSegmentsCommand.Node,
                act)
        },
            command.IndexingDependencies);
    }

    private async Task<ContentExtractionResponse> ReAssignNodeTaggedChunks(IndexNodeSegmentsCommand command)
    {
        var updatedNodeId = command.NodeChange.IndexNodeSegmentsCommand.Node.Id;
        var node = await _indexRepository.GetNodeById(command.IndexingDependencies.IndexId, updatedNodeId);
        // Extract is called twice: first on the node's virtual path, then on that result. Only the
        // second response's content items are segmented and returned.
        var contentChange = await _contentExtractor.Extract((ContentPath)node.VirtualPath);

        var extractionResponse = await _contentExtractor.Extract(contentChange);

        // Segmentation is started for this node id before BuildSegmentsAndAssign receives the
        // content items.
        _taggedChunkFactory.StartNodeSegmentation(updatedNodeId, false);
        // The projection is lazy, so the pairs are created only when the factory enumerates them.
        var contentItemResponses = extractionResponse.ContentItems
            .Select(e => new ContentItemInfo(e.ContentItem, e.Content));

        _taggedChunkFactory.BuildSegmentsAndAssign(contentItemResponses);

        return extractionResponse;
    }

    public async Task<IList<SemanticSearchResult>> Search(SearchRequest request)
    {
        // The query is embedded with the Query task type, and only the first returned vector is
        // used. First throws if the generator returns none.
        var assignedVectors = await _embeddingGenerator.Generate(request.Query, EmbeddingTaskType.Query);
        var queryEmbedding = assignedVectors.First().Embedding;

        return await _searchLookup.LookupNearestNeighbours(
            queryEmbedding.ToArray(),
            new SemanticSearchQuery()
            {
                IndexIds = request.Indexes.Select(e => e.Id).ToList(),
                NodeIds = request.NodeIds,
            },
            request.Skip,
            request.Amount);
    }
}

/// <summary>
/// Holds a tagged chunk together with its vectors and metadata, and serves as the input list for
/// the embedded segment factory.
/// </summary>
record struct EmbeddedChunk(TaggedChunk Chunk, IList<Vector> Vectors, IDictionary<string, string> Metadata);

/// <summary>
/// A chunk of text paired with a tag. As a record struct, two chunks with equal text and tag
/// compare equal.
/// </summary>
record struct TaggedChunk(string Text, string Tag);
