/*
 * Stores image recognition tags and an optional embedding as a metadata payload on a file, and
 * turns them into search index fields. Tags become two token-stream fields with term vectors: one
 * raw, one segmented through the extractor. The embedding becomes a binary doc-values field
 * holding its float bytes. Extension methods get, add or set the payload on a FileResolveMetadata
 * host. Fields needs the extractor-taking constructor whenever tags are non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Util;
using VeltaZa.SerializeReflection2;
using VeltaZa.Backend;
using VeltaZa.Backend.Schemas;
using VeltaZa.Backend.AI.ImageRecognition.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition.Contracts
{
	internal sealed partial class RecognitionTags : IFileResolveMetadataPayload, IIndexDocumentPart, IDisposable
	{
		private readonly SearchEngineCore tfIdfExtractor;
		public RecognitionTags(IList<ImageTag> tags, IList<float> embedding = null)
		{
			Tags = tags;
			Embedding = embedding;
		}
		public RecognitionTags()
			: this(null, null)
		{
		}
		internal RecognitionTags(IList<ImageTag> tags, SearchEngineCore tfIdfExtractor, IList<float> embedding = null)
			: this(tags, embedding)
		{
			this.tfIdfExtractor = tfIdfExtractor;
		}
		public IList<ImageTag> Tags { get; set; }
		public IList<float> Embedding { get; set; }
		public int Size
		{
			get
			{
				IList<ImageTag> tags = Tags;
				// Counts tag characters plus embedding entries; for example, tags "cat" and "sky"
				// with a 4-float embedding give 3 + 3 + 4 = 10.
				int tagLength = tags == null ? 0 : tags.Sum(tag => tag.Tag.Length);
				int embeddingCount = Embedding?.Count ?? 0;
				return tagLength + embeddingCount;
			}
		}
		public IEnumerable<IIndexableField> Fields
		{
			get
			{
				IList<ImageTag> tags = Tags;
				if (tags != null && tags.Count > 0)
				{
					// Only the internal constructor sets the extractor, so payloads built with the
					// public constructors throw here once they hold any tags.
					if (tfIdfExtractor == null)
					{
						throw new InvalidOperationException("Recognition tag document fields require a TF-IDF extractor.");
					}
					// Disposable tag lists are copied, so both token streams read an array that
					// this payload's Dispose does not touch.
					IList<ImageTag> snapshot = tags is IDisposable ? tags.ToArray() : tags;
					yield return new Field("RecognitionTags_Raw", new RawTagTokenStream(snapshot), IndexFieldTypes.TokenStreamWithTermVectors);
					yield return new Field("RecognitionTags_Token", new SegmentedTagTokenStream(snapshot, tfIdfExtractor), IndexFieldTypes.TokenStreamWithTermVectors);
				}
				IList<float> embedding = Embedding;
				// A null or empty embedding adds no embedding field, but any tag fields already
				// yielded stay.
				if (embedding == null || embedding.Count <= 0)
				{
					yield break;
				}
				// A float array is reinterpreted in native byte order without a per-element loop;
				// other list types go through GetEmbeddingBytes.
				float[] values = embedding as float[];
				if (values != null)
				{
					byte[] bytes = MemoryMarshal.Cast<float, byte>(new ReadOnlySpan<float>(values)).ToArray();
					yield return new BinaryDocValuesField("RecognitionTags_Embedding", new BytesRef(bytes));
				}
				else
				{
					yield return new BinaryDocValuesField("RecognitionTags_Embedding", new BytesRef(GetEmbeddingBytes(embedding)));
				}
			}
		}
		/// <summary>
		/// Disposes each list only when it implements IDisposable.
		/// </summary>
		public void Dispose()
		{
			(Tags as IDisposable)?.Dispose();
			(Embedding as IDisposable)?.Dispose();
		}
	}
}
namespace VeltaZa.Backend
{
	internal static class RecognitionTagsExtensions
	{
		public static RecognitionTags GetRecognitionTags(this FileResolveMetadata host)
		{
			return host.Get<RecognitionTags>();
		}
		public static RecognitionTags ResolveRecognitionTags(this FileResolveMetadata host)
		{
			return host.Add<RecognitionTags>();
		}
		public static void SetRecognitionTags(this FileResolveMetadata host, RecognitionTags value)
		{
			host.Set<RecognitionTags>(value);
		}
	}
	internal static class RecognitionTagsDefaults
	{
		public const bool IsEnabled = false;
	}
}
