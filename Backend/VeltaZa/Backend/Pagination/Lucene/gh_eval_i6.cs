/*
 * Finds documents for a keyword query, or takes one page of hits from a collector, then counts the
 * terms in those documents' field and returns the terms seen more than twice, leaving out the
 * keywords, most frequent first. Counting reads the document's term vector when one exists.
 * Otherwise it runs the stored field text through the same analyzer. Each Search path feeds its
 * TopDocs to CollectTerms. The searcher is built once in the constructor over the given reader. An
 * optional TermFilter is told about each document and can reject individual terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Priravio.Collections.Pagination;
namespace VeltaZa.Backend.Pagination.Lucene
{
	internal class RelatedTermExtractor : IDisposable
	{
		public RelatedTermExtractor(Analyzer analyzer, DirectoryReader reader)
		{
			this.analyzer=analyzer;
			this.reader=reader;
			searcher=new IndexSearcher(this.reader);
		}

		public TermFrequency[] Search(KeywordQuery query, gh_eval_lk paging)
		{
			ITopDocsCollector collector=gh_eval_kk.eval_a(paging, searcher);
			return Search(query, paging, collector);
		}

		private TermFrequency[] Search(KeywordQuery query, gh_eval_lk paging, ITopDocsCollector collector)
		{
			// GetTopDocs(skip, take) returns hits from position skip onward; skip 20 and take 10
			// yields the 21st through 30th hits.
			int take=((IHasTakeCount)paging.eval_d()).TakeCount;
			int skip=((IHasSkipCount)paging.eval_d()).SkipCount;
			TopDocs topDocs=collector.GetTopDocs(skip, take);
			return CollectTerms(query, topDocs);
		}

		public TermFrequency[] Search(KeywordQuery query)
		{
			QueryParser parser=new QueryParser(LuceneVersion.LUCENE_48, query.FieldName, analyzer);
			// With AND, a document must match every keyword to count.
			parser.DefaultOperator=Operator.AND;
			Query parsed=parser.Parse(string.Join(" ", query.Keywords));
			// Only the 1000 highest-scoring hits are examined.
			TopDocs topDocs=searcher.Search(parsed, 1000);
			return CollectTerms(query, topDocs);
		}

		private TermFrequency[] CollectTerms(KeywordQuery query, TopDocs topDocs)
		{
			Dictionary<string, TermFrequency> counts=new Dictionary<string, TermFrequency>(1000);
			CountTerms(query, topDocs, counts);
			return SelectTerms(counts, query.Keywords);
		}

		internal void CountTerms(KeywordQuery query, TopDocs topDocs, Dictionary<string, TermFrequency> counts)
		{
			for (int i=0; i<topDocs.ScoreDocs.Length; i++)
			{
				int docId=topDocs.ScoreDocs[i].Doc;
				Document document=searcher.Doc(docId);
				Terms terms=reader.GetTermVector(docId, query.FieldName);
				string text=document.Get(query.FieldName);
				CountDocumentTerms(query, text, document, terms, counts);
			}
		}

		internal TermFrequency[] SelectTerms(Dictionary<string, TermFrequency> counts, string[] keywords)
		{
			// Count>2 keeps terms tallied at least three times. Keywords are excluded by exact
			// string equality with the term text.
			return counts.Values.Where(x => x.Count>2).Where(x => !keywords.Contains(x.Term)).OrderByDescending(x => x.Count).ToArray();
		}

		internal void CountDocumentTerms(KeywordQuery query, string text, Document document, Terms terms, Dictionary<string, TermFrequency> counts)
		{
			// The filter receives each document's text and document before any of its terms are
			// checked.
			gh_eval_i5 filter=TermFilter;
			if (filter!=null)
			{
				filter.ml(text, document);
			}
			// A Count of -1, meaning unknown, also takes the term-vector path.
			if (terms!=null && terms.Count!=0)
			{
				TermsEnum termsEnum=terms.GetEnumerator();
				try
				{
					while (termsEnum.MoveNext())
					{
						TermsEnum current=termsEnum.Current;
						string term=current.Term.Utf8ToString();
						if (term.Length<2)
						{
							continue;
						}
						IOffsetAttribute offset=null;
						// Offsets exist only when the vector carries them; otherwise the filter
						// gets null.
						if (current.Attributes.HasAttribute<IOffsetAttribute>())
						{
							offset=current.Attributes.GetAttribute<IOffsetAttribute>();
						}
						if (TermFilter!=null && !TermFilter.eval_mm(term, offset))
						{
							continue;
						}
						TermFrequency frequency;
						if (!counts.TryGetValue(term, out frequency))
						{
							frequency=new TermFrequency();
							frequency.Term=term;
							counts.Add(term, frequency);
						}
						// A term vector lists each distinct term once, so here a term gains one
						// per document. On the analyzer path below, a word used three times in one
						// document reaches 3 on its own.
						frequency.Count++;
					}
				}
				finally
				{
					IDisposable disposable=termsEnum as IDisposable;
					if (disposable!=null)
					{
						disposable.Dispose();
					}
				}
				// Returning here keeps the same document from also being counted through the
				// analyzer.
				return;
			}
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			TokenStream tokenStream=analyzer.GetTokenStream(query.FieldName, text);
			try
			{
				// The token stream must be reset before the first IncrementToken.
				tokenStream.Reset();
				while (tokenStream.IncrementToken())
				{
					ICharTermAttribute termAttribute=tokenStream.GetAttribute<ICharTermAttribute>();
					IOffsetAttribute offset=tokenStream.GetAttribute<IOffsetAttribute>();
					string term=termAttribute.ToString();
					if (term.Length<2)
					{
						continue;
					}
					if (TermFilter!=null && !TermFilter.eval_mm(term, offset))
					{
						continue;
					}
					TermFrequency frequency;
					if (!counts.TryGetValue(term, out frequency))
					{
						frequency=new TermFrequency();
						frequency.Term=term;
						counts.Add(term, frequency);
					}
					frequency.Count++;
				}
				tokenStream.Reset();
			}
			finally
			{
				if (tokenStream!=null)
				{
					tokenStream.Dispose();
				}
			}
		}

		/// <summary>
		/// Releases neither the reader nor the analyzer given to the constructor.
		/// </summary>
		public void Dispose()
		{
		}

		internal Analyzer analyzer;
		internal DirectoryReader reader;

		/// <summary>
		/// When null, every term of two or more characters is counted.
		/// </summary>
		public gh_eval_i5 TermFilter { get; set; }

		internal IndexSearcher searcher;
	}
}
