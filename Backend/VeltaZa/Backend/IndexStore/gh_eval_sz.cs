/*
 * Keeps a Lucene index in memory and pairs it with a RamedWriter that holds a running count. Each
 * added document goes to the Lucene writer first, and then its Delta is passed to that counter.
 * Count reads from the counter, not from the index. Terms are only collected in a list here.
 * Commit flushes before committing, and Dispose releases the counter, the writer and the directory
 * in that order, then empties the term list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lucene.Net.Index;

namespace VeltaZa.Backend.IndexStore
{
    internal class RamedLuceneIndexer : IRamedIndexer, IDisposable
    {
        public readonly Lucene.Net.Store.RAMDirectory RamDirectory;
        private readonly RamedWriter _ramedWriter;
        private readonly Lucene.Net.Index.IndexWriter _luceneWriter;
        private readonly Lucene.Net.Analysis.Analyzer _analyzer;


        [NonSerialized]
        string _tag;

        /// <summary>
        /// 创建内存索引。
        /// </summary>
        /// <param name="analyzer"></param>
        /// <param name="ramedWriter"></param>
        /// <returns></returns>
        public static RamedLuceneIndexer Create(Lucene.Net.Analysis.Analyzer analyzer, RamedWriter ramedWriter)
        {
            var directory = new Lucene.Net.Store.RAMDirectory();
            // Locking is turned off, so the directory itself does not stop a second writer from
            // opening it.
            directory.SetLockFactory(Lucene.Net.Store.NoLockFactory.GetNoLockFactory());
            // CREATE starts an empty index that uses Lucene 4.8 behaviour with the given analyzer.
            IndexWriter writer = new IndexWriter(directory, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.CREATE });
            return new RamedLuceneIndexer(ramedWriter, writer, directory, analyzer);
        }
        readonly List<Term> _terms = new List<Term>();

        public RamedLuceneIndexer(RamedWriter ramedWriter, IndexWriter luceneWriter, Lucene.Net.Store.RAMDirectory directory, Lucene.Net.Analysis.Analyzer analyzer)
        {
            this.RamDirectory = directory;
            this._ramedWriter = ramedWriter;
            this._luceneWriter = luceneWriter;
            this._analyzer = analyzer;
        }



        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool AddDocument(IndexDocument document)
        {
            return AddDocument(document, _analyzer);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool AddDocument(IndexDocument document, Lucene.Net.Analysis.Analyzer analyzer)
        {
            _luceneWriter.AddDocument(document.Fields, analyzer);
            // The document is already in the index when the counter is updated, so a false return
            // from the counter does not remove it.
            return this.Update(document.Delta);
        }

        public List<Term> Terms
        {
            get { return _terms; }
        }

        public void AddTerm(Term term)
        {
            _terms.Add(term);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool Update()
        {
            // Adds exactly one to the counter, whatever delta a document carries.
            return _ramedWriter.Increase(1);
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool Update(int delta)
        {
            // A delta of 0 counts as 1 and -1 returns false without touching the counter. Any
            // other value, such as 3 or -2, is passed on unchanged.
            switch (delta)
            {
                case 0:
                    delta = 1;
                    break;
                case -1:
                    return false;
            }

            return _ramedWriter.Increase(delta);
        }

        public void DeleteAll()
        {
            // Only the Lucene documents are cleared, so Count keeps its previous value.
            _luceneWriter.DeleteAll();
        }

        public Lucene.Net.Index.IndexWriter Writer { get { return _luceneWriter; } }


        public int Count
        {
            get
            {
                return _ramedWriter.GetCount();
            }
        }

        public void Commit()
        {
            // Pending documents are flushed first so that Commit writes them to the in-memory
            // directory.
            Writer.Flush(true, false);
            Writer.Commit();
        }

        public void Dispose()
        {
            _ramedWriter.Dispose();
            Writer.Dispose();
            this.RamDirectory.Dispose();
            this._terms.Clear();
        }
    }
}
