/*
 * Resolves file system records to their Lucene identity. The record's Id string is used as the
 * resolved id, as the term value under the Id field name, and as the stored value read back from a
 * document. Search is left to subclasses.
 */
using FluentNHibernate.Utils;
using Lucene.Net.Documents;
using Lucene.Net.Documents.Extensions;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem
{
    internal abstract class IndexObject<T> : IIndexObject<T>, IIdResolver<string, T>, ITermGenerator<string, T>
        where T : FileSystemRecord
    {
        public abstract INHibernateSearchResponse Search(IndexEntry<T> entityObject, HibernateFieldFactory fieldFactory, IIndexingContext context);

        public string GetId(T entityObject)
        {
            return entityObject.Id;
        }

        /// <summary>
        /// Builds the same term as the string overload below, so deleting or updating by record or
        /// by bare id hits the same document.
        /// </summary>
        public Term GetTerm(T entityObject)
        {
            return new Term(nameof(FileSystemRecord.Id), entityObject.Id);
        }

        public Term GetTerm(string id)
        {
            return new Term(nameof(FileSystemRecord.Id), id);
        }

        /// <summary>
        /// Uses the same field name as the terms, so a search hit maps back to the record that
        /// wrote it.
        /// </summary>
        public string GetId(Document doc)
        {
            return doc.Get(nameof(FileSystemRecord.Id));
        }
    }
}
