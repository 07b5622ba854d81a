/*
 * Builds one Lucene document from a file record and returns it paired with the record's payload.
 * Identifiers, recognition flags, extension and file type become exact-match or numeric fields.
 * Directory, name and path become text fields whose type comes from the record's options. How
 * dates and size are written depends on the index version, and non-blank content is added last
 * with its own field type.
 */
using Lucene.Net.Documents;
using Study.SearchEngine.Indexing;

namespace Study.SearchEngine
{
    internal partial class FileMapping
    {
        /// <summary>
        /// 将文件系统记录映射为 Lucene 文档。
        /// </summary>
        public static MappedDocument Map<T>(FileSystemRecord<T> record, IndexVersion indexVersion, IndexingContext context) where T : ILuceneRecord
        {
            var options = record.Options;
            var file = record.Record;
            var doc = new Document();

            string name = file.Name;
            string directory = file.Directory;
            string path = FileRecordUtility.GetPath(file);
            string extension = file.Extension;

            // The options are passed by reference to each helper, and the same options later give
            // the content field type, so these calls and the one for content read one shared
            // value.
            var fieldStore = IndexingFieldOptions.GetStore(ref options);
            var fieldType = IndexingFieldOptions.GetTextFieldType(ref options);

            string sourceId = record.SourceId;

            var recognition = record.Recognition;
            if (recognition != null)
            {
                // Both flags can be set at once; each adds its own "Flags" value, so the field can
                // hold two values.
                if (EnumUtility.HasFlag(recognition.Flags, RecognitionFlags.Ocr))
                {
                    doc.Add(new StringField("Flags", "Ocr", Field.Store.YES));
                }

                if (EnumUtility.HasFlag(recognition.Flags, RecognitionFlags.ChildFile))
                {
                    doc.Add(new StringField("Flags", "ChildFile", Field.Store.YES));
                }
            }

            string id = FileRecordUtility.GetId(file);
            if (!string.IsNullOrEmpty(id))
            {
                // StringField is not tokenized, so the id can only be matched as a whole; an empty
                // id adds no field.
                doc.Add(new StringField("Id", id, Field.Store.YES));
            }

            if (!string.IsNullOrEmpty(sourceId))
            {
                // SourceId is indexed but not stored, so it can be searched on but is not returned
                // with hits.
                doc.Add(new StringField("SourceId", sourceId, Field.Store.NO));
            }

            if (!string.IsNullOrEmpty(directory))
            {
                doc.Add(new Field(nameof(ILuceneRecord.Directory), directory, fieldType));
            }

            if (!string.IsNullOrEmpty(extension))
            {
                doc.Add(new StringField(nameof(ILuceneRecord.Extension), extension, Field.Store.YES));
            }

            // Name and Path are always added, even when empty, unlike Directory and Extension
            // above.
            doc.Add(new Field(nameof(ILuceneRecord.Name), name, fieldType));
            doc.Add(new Field("Path", path, fieldType));
            doc.Add(new Int32Field(nameof(ILuceneRecord.FileType), (int)file.FileType, fieldStore));

            // Version 0 or 4 and above use numeric fields; versions 1 to 3 use the date strings
            // below.
            if (indexVersion.Value == 0 || indexVersion.Value >= 4)
            {
                // Each value is written twice under one name: Int64Field for range queries and a
                // doc-values field for sorting, both as ticks.
                doc.Add(new Int64Field(nameof(ILuceneRecord.CreatedAtUtc), file.CreatedAtUtc.Ticks, Field.Store.NO));
                doc.Add(new NumericDocValuesField(nameof(ILuceneRecord.CreatedAtUtc), file.CreatedAtUtc.Ticks));

                doc.Add(new Int64Field(nameof(ILuceneRecord.LastWriteAtUtc), file.LastWriteAtUtc.Ticks, Field.Store.NO));
                doc.Add(new NumericDocValuesField(nameof(ILuceneRecord.LastWriteAtUtc), file.LastWriteAtUtc.Ticks));

                doc.Add(new Int64Field(nameof(ILuceneRecord.Size), file.Size, Field.Store.NO));
                doc.Add(new NumericDocValuesField(nameof(ILuceneRecord.Size), file.Size));
            }
            else
            {
                // Minute resolution drops seconds. Only this branch writes LastAccessAtUtc, and it
                // writes no Size.
                doc.Add(new TextField(nameof(ILuceneRecord.CreatedAtUtc), DateTools.DateToString(file.CreatedAtUtc, DateResolution.MINUTE), fieldStore));
                doc.Add(new TextField(nameof(ILuceneRecord.LastWriteAtUtc), DateTools.DateToString(file.LastWriteAtUtc, DateResolution.MINUTE), fieldStore));
                doc.Add(new TextField(nameof(ILuceneRecord.LastAccessAtUtc), DateTools.DateToString(file.LastAccessAtUtc, DateResolution.MINUTE), fieldStore));
            }

            string content = record.Content;
            // Null, empty or whitespace-only content adds no field.
            if (!string.IsNullOrWhiteSpace(content))
            {
                doc.Add(new Field("Content", content, IndexingFieldOptions.GetContentFieldType(ref options)));
            }

            return new MappedDocument(doc, record.Payload);
        }
    }
}
