/*
 * Turns a keyword query description into a Lucene query. Convert filters out null, non-gh_eval_ke
 * and invalid inputs, returning null for them, and hands the rest to ParseToQuery. ParseToQuery
 * builds a multi-field parser over the input's field names, marks the pattern's keywords, tags and
 * phrases using the stored gh_eval_km descriptor, and parses the marked text.
 */
using System;
using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.FileSystem.Contracts.PhysicalFile.Search;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Util;
using Priravio.Diagnostics;
using VeltaZa.Common.Helpers;
using Lucene.Net.Util.Packed;
namespace VeltaZa.Backend.FileSystem
{
    internal class UltraQueryKeywordToQueryParser : gh_eval_k5
    {
        private const LuceneVersion luceneVersion = LuceneVersion.LUCENE_48;
        private gh_eval_km _keywordToFieldDescriptor;
        public UltraQueryKeywordToQueryParser(gh_eval_km kwToFieldDescriptor)
        {
            this._keywordToFieldDescriptor = kwToFieldDescriptor;
        }
        /// <summary>
        /// Returns null rather than throwing for each rejected case, so callers must handle a null
        /// query; searchLogic and searchParameters are not read here.
        /// </summary>
        public Query Convert(gh_eval_j5 ultraKeywordQueryInfo, gh_eval_j1 searchLogic, gh_eval_lh searchParameters)
        {
            if (ultraKeywordQueryInfo == null)
            {
                return null;
            }
            if (ultraKeywordQueryInfo is not gh_eval_ke ke)
            {
                return null;
            }

            if (!ke.IsValid())
            {
                return null;
            }

            return UltraQueryKeywordToQueryParser.ParseToQuery(ke, _keywordToFieldDescriptor);
        }

        public int Priority
        {
            get
            {
                return 50;
            }
        }

        /// <summary>
        /// Asserts the input is valid, so callers outside Convert must check IsValid first.
        /// </summary>
        public static Query ParseToQuery(gh_eval_ke ultraQueryInfo, gh_eval_km tagToFieldDescriptor)
        {
            Assertion.Assert(ultraQueryInfo.IsValid());
            var analayzer = new gh_eval_mb();
            var fields = ((gh_eval_j5)ultraQueryInfo).FieldNames;
            var parser = new MultiFieldQueryParser(luceneVersion, fields, analayzer);

            var patternStr = ultraQueryInfo.GetPattern();

            var processor = new LuceneQueryPatternMarkOptions();
            processor.MarkKeywords = true;
            processor.MarkTags = true;
            processor.MarkPhrases = true;
            // Marking runs on the raw pattern before parsing, so the parser sees the marked text
            // rather than the original string.
            var st = LuceneQueryPatternMarker.Process(patternStr, tagToFieldDescriptor, processor);

            return LuceneQueryParserHelper.ParseQuery(parser, st);

        }
    }
}
