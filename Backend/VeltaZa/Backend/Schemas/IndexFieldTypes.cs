using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace VeltaZa.Backend.Schemas
{
	/// <summary>The index field types of the document parts.</summary>
	internal static class IndexFieldTypes
	{
		/// <summary>A field of tokens given as a token stream: indexed, not stored, with term vectors (a file's tags are read back from them).</summary>
		public static readonly FieldType TokenStreamWithTermVectors = new FieldType
		{
			IsIndexed = true,
			IsTokenized = true,
			IsStored = false,
			StoreTermVectors = true,
			IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS
		}.Freeze();
	}
}
