/*
 * Counts how often a keyword occurs in one metadata field across all documents, using the index
 * reader from the Lucene storage.
 */
using System;
using Lucene.Net.Index;

namespace VeltaZa;

internal class gh_eval_auo : gh_eval_fd
{
    private readonly gh_eval_a5t _luceneIndexStorage;

    public gh_eval_auo(gh_eval_a5t luceneIndexStorage)
    {
        this._luceneIndexStorage = luceneIndexStorage;
    }

    public int eval_mn(string metadata, string keyword)
    {
        return (int)((IndexReader)this._luceneIndexStorage.eval_cn().eval_d()).TotalTermFreq(new Lucene.Net.Index.Term(metadata, keyword));
    }
}
