/*
 * Defines the records that carry text embeddings and search results, and maps file changes into
 * file resolve tasks. On an EmbeddingData, the Sequence value also encodes what kind of embedding
 * it is, and GetEmbeddingType reads that kind back. EmbeddingSearchResults holds a sequence of
 * hits together with a total and a timing. ResolveTaskMapper turns each FileChange into a task for
 * a source descriptor and orders the tasks by priority. Its SearchSource overload first builds
 * that descriptor, using ToContentOptions to convert the content options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic.Embedding;
using Contracts = VeltaZa.FileSystem.Contracts;

[EmbeddingTable]
[DebuggerDisplay("Id = {Id},Text = {Text}")]
internal class EmbeddingData : IEmbeddingModel, IHasVector, IEntity<string>, IHasSequence {
	public const int TYPE_TITLE = 1;
	public const int TYPE_TEXT = 100;
	public const int TYPE_WAVE_IMAGE_DESC = 110;
	public const int TYPE_NER = 1000;

	public static bool CompressId = true;

	public string Id { get; set; }
	public string KnowledgeId { get; set; }
	public string Path { get; set; }
	public string SourceId { get; set; }

	public int Sequence { get; set; }
	public string Text { get; set; }
	public string FileSystemExtension { get; set; }
	public float[] Vector { get; set; }

	public EmbeddingData () {
	}

	public EmbeddingData (string id, string path, int sequence, string knowledgeId, string sourceId, string text,
		float[] vector, string fileSystemExtension) {
		Id = id;
		Path = path;
		KnowledgeId = knowledgeId;
		Sequence = sequence;
		SourceId = sourceId;
		Text = text;
		Vector = vector;
		FileSystemExtension = fileSystemExtension;
	}

	/// <summary>
	/// Sequence doubles as a type code, so any other value makes this throw. For example, 1 gives
	/// FILE, 100, 101 or 110 give FRAGMENT, and 1000 or 1005 give NER. A value such as 50 or 102
	/// throws InvalidOperationException.
	/// </summary>
	public EmbeddingType GetEmbeddingType () {
		return Sequence switch {
						   TYPE_TITLE => EmbeddingType.FILE,
						   TYPE_TEXT or 101 or TYPE_WAVE_IMAGE_DESC => EmbeddingType.FRAGMENT,
						   >= TYPE_NER => EmbeddingType.NER,
						   _ => throw new InvalidOperationException($"Unknown embedding type: {Sequence}")
					   };
	}
}

internal sealed record IndexingOptions {
	public int AnalyzeLevel { get; init; }
}

internal sealed class EmbeddingScore {
	public required string Id { get; init; }
	public float Score { get; init; }
}

internal sealed class EmbeddingFragment {
	public int Sequence { get; init; }
	public string Text { get; init; }
	public float[] Vector { get; init; }
}

internal sealed class EmbeddingSearchResults : IEnumerable<EmbeddingSearchHit> {
	/// <summary>
	/// A shared instance with no hits, a zero total and zero elapsed time.
	/// </summary>
	public static readonly EmbeddingSearchResults Empty = new EmbeddingSearchResults(0, 0L, Array.Empty<EmbeddingSearchHit>());

	private readonly IEnumerable<EmbeddingSearchHit> hits;

	/// <summary>
	/// Total is stored as given and is not counted from hits. The hits are kept as passed, so a
	/// lazy sequence is evaluated again each time the results are enumerated.
	/// </summary>
	public EmbeddingSearchResults (int total, long elapsedMilliseconds, IEnumerable<EmbeddingSearchHit> hits) {
		Total = total;
		ElapsedMilliseconds = elapsedMilliseconds;
		this.hits = hits;
	}

	public int Total { get; }
	public long ElapsedMilliseconds { get; }

	public IEnumerator<EmbeddingSearchHit> GetEnumerator () {
		return hits.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator () {
		return GetEnumerator();
	}
}

internal static class ResolveTaskMapper {
	public static FileResolveTask[] ToResolveTasks (IEnumerable<FileChange> changes,
		Contracts.FileSystemSourceDescriptor descriptor) {
		// Changes whose ToResolveTask returns null are dropped before the cast. OrderBy is a
		// stable sort, so tasks with equal Priority keep the order of their changes.
		return changes.Select(change => change.ToResolveTask(descriptor))
					  .Where(task => task != null)
					  .Cast<FileResolveTask>()
					  .OrderBy(task => task.Priority)
					  .ToArray();
	}

	internal static FileResolveTask[] ToResolveTasks (IEnumerable<FileChange> changes, SearchSource source) {
		// AnalyzeLevel is cast from int to the contracts enum as it is.
		return ToResolveTasks(changes, new Contracts.FileSystemSourceDescriptor {
																				   Id = source.Id,
																				   Directory = source.Directory,
																				   AnalyzeLevel = (Contracts.TZ_SecurityAnalzLevel)source.IndexingOptions.AnalyzeLevel,
																				   ContentResolveOptions = ToContentOptions(source.ContentResolveOptions)
																			   });
	}

	/// <summary>
	/// Each optional section (ImageRecognition, FaceRecognition, FileSemantic) stays null when the
	/// source section is null. A null ModelTypes list also stays null, and otherwise each model is
	/// mapped through TagModel.Create using its ModelType.
	/// </summary>
	internal static Contracts.FileResolveContentOptions ToContentOptions (ContentResolveOptions options) {
		return new Contracts.FileResolveContentOptions {
			UseOcr = options.UseOcr,
			ExtractArchiveInnerFileName = options.ExtractArchiveInnerFileName,
			ExtractArchiveInnerFileContent = options.ExtractArchiveInnerFileContent,
			ImageRecognition = options.ImageRecognition != null
				? new Contracts.ImageRecognitionResolveOptions {
					Enabled = options.ImageRecognition.Enabled,
					Threshold = options.ImageRecognition.Threshold,
					ModelTypes = options.ImageRecognition.ModelTypes?.Select(model => VeltaZa.AI.TagModel.Create(model.ModelType)).ToArray()
				}
				: null,
			FaceRecognition = options.FaceRecognition != null
				? new Contracts.FaceRecognitionResolveOptions {
					Enabled = options.FaceRecognition.Enabled,
					DetectionThreshold = options.FaceRecognition.DetectionThreshold,
					ModelTypes = options.FaceRecognition.ModelTypes?.Select(model => VeltaZa.AI.TagModel.Create(model.ModelType)).ToArray()
				}
				: null,
			FileSemantic = options.FileSemantic != null
				? new Contracts.FileSemanticResolveOptions {
					Enabled = options.FileSemantic.Enabled,
					Name = options.FileSemantic.Name,
					Content = options.FileSemantic.Content
				}
				: null
		};
	}
}
