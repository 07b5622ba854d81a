using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// How the fields of a file's document are kept: whether the values are stored (to show them in results) and whether the
    /// content keeps term vectors with positions and offsets (for highlighting).
    /// </summary>
    internal struct IndexingFieldOptions
    {
        public static readonly IndexingFieldOptions Default = new IndexingFieldOptions { StoreFields = true, StoreContent = true, ContentTermVectors = true };

        public bool StoreFields { get; set; }

        public bool StoreContent { get; set; }

        public bool ContentTermVectors { get; set; }

        public static Field.Store GetStore(ref IndexingFieldOptions options)
        {
            return options.StoreFields ? Field.Store.YES : Field.Store.NO;
        }

        public static FieldType GetTextFieldType(ref IndexingFieldOptions options)
        {
            var type = new FieldType(options.StoreFields ? TextField.TYPE_STORED : TextField.TYPE_NOT_STORED);
            type.Freeze();
            return type;
        }

        public static FieldType GetContentFieldType(ref IndexingFieldOptions options)
        {
            var type = new FieldType(options.StoreContent ? TextField.TYPE_STORED : TextField.TYPE_NOT_STORED);
            if (options.ContentTermVectors)
            {
                type.StoreTermVectors = true;
                type.StoreTermVectorPositions = true;
                type.StoreTermVectorOffsets = true;
            }

            type.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
            type.Freeze();
            return type;
        }
    }
}
