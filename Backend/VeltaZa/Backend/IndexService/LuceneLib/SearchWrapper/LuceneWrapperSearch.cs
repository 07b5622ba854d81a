/*
 * Turns a note's id and text into a Lucene document and hands it to a queue from the base class,
 * not to the index itself. The constructor backs that index with an in-memory RAMDirectory.
 */
using Lucene.Net.Documents;
using Lucene.Net.Store;

using Microsoft.Extensions.Logging;

using Priravio.Redux;

namespace VeltaZa.Backend.IndexService.LuceneLib.SearchWrapper {
    /// <summary>
    /// Note 的 索引 写入
    /// </summary>
    internal class LuceneWrapperSearch : LuceneWrapperQueue<string, ILuceneEntity> {

        /// <summary>
        /// 索引 实例
        /// </summary>
        public LuceneWrapperSearch(LuceneIxOptions options, IReduxProvider<IReduxUniversal> searchWrapperPublish, ILogger<LuceneWrapperSearch> logger)
            : base(new LuceneIndexProvider(new LuceneDirectory(new RAMDirectory(), true), null), new LuceneWrapperNote(), options, searchWrapperPublish, logger) {
        }

        /// <summary>
        /// 把 Note 放入 索引队列
        /// </summary>
        public bool Index(string id, string content) {
            var document = new Document();
            // Size is the character count of id plus content, so id "a1" with content "hello"
            // gives 7.
            int size = 0;
            size += id.Length;
            // StringField stores the id as one untokenized term, so it matches only as a whole
            // value, while Content is tokenized for full-text search.
            document.Add(new StringField("Id", id, Field.Store.YES));
            size += content.Length;
            document.Add(new TextField("Content", content, Field.Store.YES));
            var entry = new LuceneDocumentEntry(document, size);
            // The result is exactly TryEnqueue's result.
            return GetQueue().TryEnqueue(entry);
        }
    }
}
