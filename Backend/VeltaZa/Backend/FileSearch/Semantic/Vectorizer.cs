/*
 * Turns file content into text-span embeddings and stores them in a cache repository while
 * streaming them back to the caller. Each strategy splits the resolved content into ordered groups
 * of text inputs. Each non-empty group goes to the embedding service, and the returned vectors are
 * mapped back to spans. The resulting records are saved in batches of 500 before they are passed
 * on. All streams are lazy, so nothing is embedded or saved until they are enumerated. Cancel and
 * Dispose set a shared flag, and the running enumeration checks it and aborts with
 * ObjectDisposedException.
 */
using NHibernate;
using Priravio;
using VeltaZa.AI.Contract;
using VeltaZa.AI.OpenAi;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSearch.Semantic;

class Vectorizer : IDisposable
{
	/// <summary>
	/// Sorted by Order once in the constructor. The groups they produce are later re-sorted by
	/// their own Order across all strategies.
	/// </summary>
	private readonly StrategyExecutionContext[] strategies;
	private readonly IEmbeddingService embeddingService;
	private readonly TextSpanCacheRepository<IndexedFile> cachedTextSpanCrud;
	/// <summary>
	/// Zero means running, 1 means cancelled and 2 means disposed. The checks treat any non-zero
	/// value the same way.
	/// </summary>
	private byte disposed;
	/// <summary>
	/// The constructor always overwrites this initializer. The value is handed to each
	/// VectorizeContext.
	/// </summary>
	private readonly int groupSize = 100;

	public Vectorizer(IEmbeddingService embeddingService,
		TextSpanCacheRepository<IndexedFile> cachedTextSpanCrud,
		StrategyExecutionContext[] strategies,
		int groupSize = 100)
	{
		this.groupSize = groupSize;
		this.strategies = strategies.OrderBy(s => s.Order).ToArray();
		this.embeddingService = embeddingService;
		this.cachedTextSpanCrud = cachedTextSpanCrud;
	}

	/// <summary>
	/// Saves the whole list as one batch, unlike SaveInBatches.
	/// </summary>
	public async Task SaveAsync(IList<TextSpanEmbedding> items)
	{
		await cachedTextSpanCrud.SaveAsync(new TextSpanEmbeddingBatch(items));
	}

	/// <summary>
	/// Drains the stream only for its side effect of saving, and discards the items.
	/// </summary>
	public async Task IndexAsync(ContentDocument document, IndexedFile file, IndexingSource source)
	{
		await foreach (var _ in VectorizeAndSave(FileContentFactory.Create(file, document.ReadText()), file, source))
		{
			CheckDisposed(file);
		}
	}

	public IAsyncEnumerable<TextSpanEmbedding> VectorizeAsync(string content, IndexedFile file, IndexingSource source)
	{
		return VectorizeAsync(FileContentFactory.Create(file, content), file, source);
	}

	/// <summary>
	/// The flag is checked before each item is yielded, so a cancel stops the caller between items.
	/// </summary>
	public async IAsyncEnumerable<TextSpanEmbedding> VectorizeAsync(FileContent content, IndexedFile file, IndexingSource source)
	{
		await foreach (var item in VectorizeAndSave(content, file, source))
		{
			CheckDisposed(file);
			yield return item;
		}
	}

	/// <summary>
	/// Only composes the two lazy steps; no work starts until the result is enumerated.
	/// </summary>
	private IAsyncEnumerable<TextSpanEmbedding> VectorizeAndSave(FileContent content, IndexedFile file, IndexingSource source)
	{
		var items = Vectorize(content, file, source);
		return SaveInBatches(items);
	}

	private IAsyncEnumerable<TextSpanEmbedding> VectorizeAndSave(FileResolveArtifact artifact, IndexedFileItem file, FileSystemSourceDescriptor descriptor)
	{
		var items = Vectorize(artifact, file, descriptor);
		return SaveInBatches(items);
	}

	public IAsyncEnumerable<TextSpanEmbedding> SaveInBatches(IAsyncEnumerable<TextSpanEmbedding> items)
	{
		// SaveBatchAsync persists each batch before its items flow on, so consumers only see items
		// that were already saved.
		return AsyncEnumerableBatch.SelectBatchAsync<TextSpanEmbedding, TextSpanEmbedding>(items, SaveBatchAsync, 500);
	}

	/// <summary>
	/// Converts the indexing model into the resolver's artifact and descriptor types.
	/// </summary>
	public IAsyncEnumerable<TextSpanEmbedding> Vectorize(FileContent content, IndexedFile file, IndexingSource source)
	{
		var artifact = new FileResolveArtifact
		{
			Content = content.Content,
			Metadata = content.Metadata,
		};
		var descriptor = new FileSystemSourceDescriptor
		{
			Id = source.Id,
			Directory = source.Directory,
			AnalyzeLevel = source.IndexingOptions.AnalyzeLevel,
			ContentResolveOptions = ToResolveOptions(source.ContentResolveOptions),
		};
		return Vectorize(artifact, IndexedFileItemMapper.ToIndexedFileItem(file), descriptor);
	}

	public IAsyncEnumerable<TextSpanEmbedding> Vectorize(FileResolveArtifact artifact, IndexedFileItem file, FileSystemSourceDescriptor descriptor)
	{
		return VectorizeCore(artifact, file, descriptor);
	}

	private async IAsyncEnumerable<TextSpanEmbedding> VectorizeCore(FileResolveArtifact artifact, IndexedFileItem file, FileSystemSourceDescriptor descriptor)
	{
		// A fresh context is created per call, so group-size state is not shared between files.
		var context = new VectorizeContext();
		context.SetGroupSize(groupSize);
		// Every strategy's groups are built up front, before any embedding request is made.
		var groups = strategies
			.SelectMany(s => s.CreateGroups(context, artifact, file, descriptor))
			.OrderBy(g => g.Order)
			.ToArray();

		foreach (var group in groups)
		{
			// Empty groups are skipped so the embedding service is never called with no inputs.
			if (group.Inputs.Count == 0)
			{
				continue;
			}

			var inputs = group.Inputs.Select(i => new EmbeddingInput(i.Text, i.Type)).ToArray();
			// Vectors are kept in the order they are received, and Resolve maps them back to spans
			// by that order.
			var vectors = new List<float[]>(group.Inputs.Count);
			await foreach (var embedding in embeddingService.EmbedAsync(inputs, true))
			{
				vectors.Add(embedding.Vector);
				if (vectors.Count % 50 == 0)
				{
					disposed = Volatile.Read(ref disposed);
				}

				// A cancel is noticed mid-group. Vectors already fetched for that group are
				// dropped because none of its spans have been yielded yet.
				CheckDisposed(file.Path);
			}

			foreach (var span in group.Resolve(vectors))
			{
				yield return CreateEmbedding(file, span.GetSequence(), span.GetText(), span.GetVector(), descriptor);
			}
		}
	}

	private TextSpanEmbedding CreateEmbedding(IndexedFileItem file, int sequence, string text, float[] vector, FileSystemSourceDescriptor descriptor)
	{
		// For example, file Id 42 with sequence 3 gives the Id "42_sp_3", so re-indexing the same
		// file produces the same Ids.
		return new TextSpanEmbedding($"{file.Id}_sp_{sequence}", file.Path, sequence, file.Id, descriptor.Id, text, vector, file.Extension);
	}

	private static Dictionary<string, TextSpanEmbedding> LoadDuplicateEmbeddings(IRdbSession session)
	{
		return session.CreateSQLQuery("SELECT * FROM `tz_AI_TextSpanEmbedding` t1\n         INNER JOIN (\n    SELECT MIN(Id) AS min_id\n    FROM `tz_AI_TextSpanEmbedding`\n    GROUP BY Text having count(*)>1\n) t2 ON t1.id = t2.min_id;")
			.AddEntity(typeof(TextSpanEmbedding))
			.List<TextSpanEmbedding>()
			.ToDictionary(m => m.Text, m => m);
	}

	/// <summary>
	/// A null sub-option maps to default instead of an options object.
	/// </summary>
	private static FileResolveContentOptions ToResolveOptions(IndexingOptions options)
	{
		return new FileResolveContentOptions
		{
			UseOcr = options.UseOcr,
			ExtractArchiveInnerFileName = options.ExtractArchiveInnerFileName,
			ExtractArchiveInnerFileContent = options.ExtractArchiveInnerFileContent,
			ImageRecognition = options.ImageRecognition != null ? new ImageRecognitionResolveOptions
			{
				Enabled = options.ImageRecognition.Enabled,
				Threshold = options.ImageRecognition.Threshold,
				ModelTypes = options.ImageRecognition.ModelTypes,
			} : default,
			FaceRecognition = options.FaceRecognition != null ? new FaceRecognitionResolveOptions
			{
				Enabled = options.FaceRecognition.Enabled,
				DetectionThreshold = options.FaceRecognition.DetectionThreshold,
				ModelTypes = options.FaceRecognition.ModelTypes,
			} : default,
			FileSemantic = options.FileSemantic != null ? new FileSemanticResolveOptions
			{
				Enabled = options.FileSemantic.Enabled,
				Name = options.FileSemantic.Name,
				Content = options.FileSemantic.Content,
			} : default,
		};
	}

	/// <summary>
	/// Has the same check as the path overload and differs only in how the path is obtained.
	/// </summary>
	private void CheckDisposed(IndexedFile file)
	{
		if (disposed > 0)
		{
			throw new ObjectDisposedException(GetType().FullName, "ObjectDisposed, index canceled: " + file.Path);
		}
	}

	private void CheckDisposed(string path)
	{
		if (disposed > 0)
		{
			throw new ObjectDisposedException(GetType().FullName, "ObjectDisposed, index canceled: " + path);
		}
	}

	/// <summary>
	/// Only sets the flag and releases nothing; a running enumeration throws at its next check.
	/// </summary>
	public void Dispose()
	{
		Volatile.Write(ref disposed, (byte)2);
	}

	public void Cancel()
	{
		Volatile.Write(ref disposed, (byte)1);
	}

	public Task<int> Clear(params IEnumerable<string> texts)
	{
		return cachedTextSpanCrud.ClearTexts(texts);
	}

	public Task<int> ClearSources(params IEnumerable<string> sourceIds)
	{
		return cachedTextSpanCrud.ClearSources(sourceIds);
	}

	public Task<int> Clear<TState>(TState state) where TState : IVectorCacheClearState
	{
		return cachedTextSpanCrud.Clear(state);
	}

	/// <summary>
	/// Returns the same list so the batching step can emit the saved items downstream.
	/// </summary>
	private async Task<IEnumerable<TextSpanEmbedding>> SaveBatchAsync(IList<TextSpanEmbedding> items)
	{
		await cachedTextSpanCrud.SaveAsync(new TextSpanEmbeddingBatch(items));
		return items;
	}
}
