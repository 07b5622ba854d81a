/*
 * Binds the generic index object to the base record type and hands each search, unchanged, to the
 * shared helper.
 */
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem
{
    internal class IndexObjects : IndexObject<FileSystemRecord>
    {
        public override INHibernateSearchResponse Search(IndexEntry<FileSystemRecord> entityObject, HibernateFieldFactory fieldFactory, IIndexingContext context)
        {
            return IndexObjectHelper.Search<FileSystemRecord>(entityObject, fieldFactory, context);
        }
    }
}
