using System;
using System.Collections.Generic;
using System.Threading;
using Lucene.Net.Documents;
using NHibernate;
using VeltaZa.Backend.FileSystem;
using VeltaZa;

/// <summary>
/// Provides an asynchronous data provider that moves file records from a source directory to a target directory
/// and refreshes their search index entries.
/// </summary>
/// <remarks>Each record's path and directory are rewritten to the target directory and saved. When an indexed
/// document exists for the record, its content is extracted again and its index entry is updated. Pending session
/// changes are flushed once all records have been enumerated. Exceptions encountered during enumeration are
/// surfaced asynchronously as part of the returned enumerable sequence.</remarks>
internal class FolderMoveProcessor : VeltaZa.FileSystem.DirectoryBatchProcessorBase<DirectoryMoveState, Unit>
{
	protected override async IAsyncEnumerable<Unit> ProcessBatch(DirectoryJobBatch<DirectoryMoveState, Unit> A_0)
	{
		string text = DirectoryPathHelper.NormalizeDirectoryPath(A_0.GetState().Directory);
		string text2 = DirectoryPathHelper.NormalizeDirectoryPath(A_0.GetState().GetTarget());
		FileSystemSource l = this._locationResolver.FindSource(text, false) ?? this._locationResolver.FindSource(text2, false);
		foreach (EntityFileSystem item in A_0.GetEntries())
		{
			item.Path = text2 + item.Path.Substring(text.Length);
			if (item.Directory != null)
			{
				item.Directory = text2 + item.Directory.Substring(text.Length);
			}
			A_0.GetWriter().Update(item);
			IndexDocumentEntry? entry = this._indexStore.FindEntry(item.Id);
			if (entry.HasValue)
			{
				Document document = entry.GetValueOrDefault().Document;
				if (document != null)
				{
					string text3 = (await this._contentExtractor.ReadTextAsync(new FileContentReadRequest(item, entry), this._extractOptions)).Text;
					FileIndexingProperties property = FileIndexingPropertiesFactory.Create(l, item);
					FileIndexDocument<IFileObject> keywords = FileIndexDocumentFactory.a<IFileObject>(item, property, text3);
					SourceIndexTarget index = this._indexProvider.GetIndex(l);
					this._indexStore.ReplaceEntry(item.Id, keywords, IndexingOptionsAccessor.GetIndexingOptions(l), index);
				}
			}
			yield return default;
		}
		await A_0.GetWriter().FlushAsync(default(CancellationToken));
	}

	public FolderMoveProcessor(FileIndexEntryStore A_0, FileTextReader A_1, IStatelessSession A_2, ISqlDialect A_3, FileDocumentConverter A_4, PathSourceResolver A_5, SourceIndexProvider A_6) : base(A_2, A_3)
	{
		_indexStore = A_0;
		_contentExtractor = A_1;
		_service = A_4;
		_locationResolver = A_5;
		_indexProvider = A_6;
	}

	[NonSerialized]
	private string _cache;

	private readonly FileIndexEntryStore _indexStore;

	private FileTextReader _contentExtractor;

	private FileDocumentConverter _service;

	private PathSourceResolver _locationResolver;

	private SourceIndexProvider _indexProvider;

	private readonly ContentResolveOptions _extractOptions = new ContentResolveOptions
	{
		UseOcr = true,
		IgnoreCache = false,
		StripEmptyLines = true,
		ResolveOnlyReadableText = true
	};
}
