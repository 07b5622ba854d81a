/*
 * Opens an IndexWriter over the directory of an existing DirectoryReader and force-merges its
 * segments, either down to a target count or only enough to reclaim deleted documents. The reader
 * overload builds the writer through CreateWriter, passes it to the writer overload and disposes
 * it in finally, even when merging throws. Callers that already hold a writer can call the second
 * overload directly and keep ownership of it.
 */
using System;
using VeltaZa.Common;
// using VeltaZa.Common.Collections; (a namespace declared nowhere; nothing of it is used)

internal class IndexOptimizer {

  public static void Optimize(Lucene.Net.Index.DirectoryReader reader, bool useCompoundFile, bool keepAllCommits, bool onlyExpungeDeletes, int maxSegmentCount, Lucene.Net.Util.InfoStream infoStream) {
    // A null analyzer makes CreateWriter fall back to a whitespace analyzer.
    Lucene.Net.Index.IndexWriter writer = IndexOptimizer.CreateWriter(reader.Directory, null, useCompoundFile, keepAllCommits, infoStream);
    try {
      IndexOptimizer.Optimize(writer, onlyExpungeDeletes, maxSegmentCount);
    } finally {
      if (writer != null) {
        writer.Dispose();
      }
    }
  }

  public static void Optimize(Lucene.Net.Index.IndexWriter writer, bool onlyExpungeDeletes, int maxSegmentCount) {
    if (onlyExpungeDeletes) {
      // Passing true waits for the merges to finish, so both branches return only after merging
      // completes.
      writer.ForceMergeDeletes(true);
      return;
    }
    // Lucene rejects a maxSegmentCount below 1; a value of 1 merges the whole index into one
    // segment.
    writer.ForceMerge(maxSegmentCount, true);
  }

  private static Lucene.Net.Index.IndexWriter CreateWriter(Lucene.Net.Store.Directory directory, Lucene.Net.Analysis.Analyzer analyzer, bool useCompoundFile, bool keepAllCommits, Lucene.Net.Util.InfoStream infoStream) {
    Lucene.Net.Analysis.Analyzer writerAnalyzer = analyzer;
    if (writerAnalyzer == null) {
      writerAnalyzer = new Lucene.Net.Analysis.Core.WhitespaceAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_48);
    }
    Lucene.Net.Index.IndexWriterConfig config = new Lucene.Net.Index.IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, writerAnalyzer);
    config.UseCompoundFile = useCompoundFile;
    if (infoStream != null) {
      config.SetInfoStream(infoStream);
    }
    if (keepAllCommits) {
      // NoDeletionPolicy keeps every earlier commit point after the merge commits, while the other
      // branch leaves only the newest commit.
      config.IndexDeletionPolicy = Lucene.Net.Index.NoDeletionPolicy.INSTANCE;
    } else {
      config.IndexDeletionPolicy = new Lucene.Net.Index.KeepOnlyLastCommitDeletionPolicy();
    }
    return new Lucene.Net.Index.IndexWriter(directory, config);
  }
}
