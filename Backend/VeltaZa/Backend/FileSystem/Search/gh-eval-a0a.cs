/*
 * Produces highlighted text snippets in which matched terms are wrapped in markup tags. One path
 * scans raw text in memory for given fragment strings, ignoring case, and wraps non-overlapping
 * occurrences. The other paths hand the work to Lucene.Net's term-vector FastVectorHighlighter or
 * its token-stream Highlighter, then join the returned fragment array into one string through the
 * array-joining overload. The async entry point first binds a search handle and reports progress
 * on it. It then resolves the search condition into a query and highlights each text fragment
 * against the "Content" field, using one analyzer that it disposes at the end. When a tag argument
 * is null, the tags fall back to <em class='high-light'> and </em>, except in the overload taking
 * CoreScContentInfo, which falls back to <b> and </b>.
 */
using Collections.Pooled;
using Lucene.Net.Analysis;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Lucene.Net.Search.VectorHighlight;
using Microsoft.Extensions.Logging;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Search;

internal class EsSearchUtil
{


    /// <summary>
    /// Returns null when there are no fragment items or when none occurs in the first 100,000
    /// characters. Otherwise it returns only those characters, with each kept occurrence wrapped in
    /// the tags, so text past that limit is dropped.
    /// </summary>
    public static string? GetBestFragment(ReadOnlySpan<char> txtContent, SimpleFragments fragments, EsHighLightArgument highLightArg)
    {
        var fragmentItems = fragments.GetItems();
        if (fragmentItems.Count == 0)
        {
            return null;
        }

        int txtLength;
        if (txtContent.Length > 100000)
        {
            txtLength = 100000;
        }
        else
        {
            txtLength = txtContent.Length;
        }

        // Sizes the pooled buffer by an upper bound on matches: each item can occur at most
        // txtLength / length times without overlapping itself. For example, 1,000 characters with
        // items of length 4 and 10 give 250 + 100 = 350 slots.
        int fragCount = fragmentItems.Sum(f => txtLength / f.Length);
        var highLightWordBuff = ArrayPool<SimpleFragment>.Shared.Rent(fragCount);

        int highLightCount = 0;
        try
        {
            foreach (var item in fragmentItems)
            {
                var highLightValue = item.Fragment;
                int index = 0;
                int sw;


                var valLen = highLightValue.Length;
                // sw is relative to the slice that starts at index, so it is added back to get
                // absolute offsets; advancing past each match keeps occurrences of one item from
                // overlapping.
                while (index < txtLength - 1 && (sw = txtContent[index..txtLength].IndexOf(highLightValue, StringComparison.OrdinalIgnoreCase)) != -1)
                {
                    var st = index + sw;
                    var ed = st + valLen;

                    highLightWordBuff[highLightCount] = new SimpleFragment(highLightValue, st, ed, FragType.HighLight);

                    highLightCount++;

                    index += sw + valLen;
                }
            }

            if (highLightCount == 0)
            {
                return null;
            }

            // The initial capacity allows about 50 extra characters of tag text for each possible
            // occurrence.
            var fmtBuilder = new ValueStringBuilder(txtLength + fragCount * 50);
            try
            {
                // Sorting by start and then by descending end puts the longest match at each
                // position ahead of shorter ones starting there.
                using var highLightWordList = highLightWordBuff.Take(highLightCount).OrderBy(f => f.Start).ThenByDescending(f => f.End).ToPooledList();

                IList<SimpleFragment> eslist = new EsLazyArray<SimpleFragment>(highLightWordList, 0, highLightCount);

                int srcIndex = 0;



                var beginTag = highLightArg.PreTags is not null ? highLightArg.PreTags : "<em class='high-light'>";
                var endTag = highLightArg.PostTags is not null ? highLightArg.PostTags : "</em>";

                for (int eslistIndex = 0; eslistIndex < highLightCount; eslistIndex++)
                {
                    var currEl = eslist[eslistIndex];

                    // A match that starts before srcIndex lies wholly or partly inside text
                    // already emitted, so it is dropped whole. For example, "abcabc" with items
                    // "ab" and "abc" sorts to (0,3), (0,2), (3,6), (3,5); the first and third are
                    // wrapped, and the output is two wrapped "abc".
                    if (currEl.Start != srcIndex)
                    {
                        if (currEl.Start <= srcIndex)
                        {
                            continue;
                        }

                        fmtBuilder.Append(txtContent.Slice(srcIndex, currEl.Start - srcIndex));
                    }

                    fmtBuilder.Append(beginTag);
                    fmtBuilder.Append(txtContent.Slice(currEl.Start, currEl.End - currEl.Start));
                    fmtBuilder.Append(endTag);

                    srcIndex = currEl.End;
                }

                if (srcIndex < txtLength)
                {
                    fmtBuilder.Append(txtContent.Slice(srcIndex, txtLength - srcIndex));
                }

                var fmtEndhighLightTxt = fmtBuilder.ToString();

                return fmtEndhighLightTxt;
            }
            finally
            {
                fmtBuilder.Dispose();
            }
        }
        finally
        {

            // The rented array goes back to the shared pool whether highlighting succeeds or
            // throws, and its contents are not cleared.
            if (highLightWordBuff is not null)
            {
                ArrayPool<SimpleFragment>.Shared.Return(highLightWordBuff);
            }
        }
    }

    /// <summary>
    /// Returns one entry per element of indexSearch.TextFragments, in the same order; each entry is
    /// that text highlighted against the resolved query.
    /// </summary>
    public static async Task<string[]> GetBestFragmentsAsync(CoreContentSearch indexSearch, CoreSearchComp indexHandle, CoreSearchSubHandle searchHandle, CoreSearcher searcher, ISearchConditionFilterer filter, ISearchConditionResolver conditionResolver)
    {
        var textArr = indexSearch.TextFragments;

        await searchHandle.BindAsync(indexHandle);

        // Progress, the "IndexBuildDone" trace and the finish action are all issued before the
        // condition is resolved and before any highlighting starts.
        for (int i = 0; i < textArr.Length; i++)
        {
            searchHandle.ProgressValue(i.Constant(), textArr[i]);
        }

        await searchHandle.Recorder().RecordingTrace(new TraceActionArg("GetBestFragments", "IndexBuildDone"), false, false);

        searchHandle.FinishAction("IndexBuildDone", true);

        var searchArgument = indexSearch.SearchArgument;
        var preparedCondition = await conditionResolver.PrepareAsync(searchArgument);
        var docWaitResult = await conditionResolver.ResolveAsync(preparedCondition);

        // The same content analyzer serves every fragment and is disposed only after the loop,
        // even if query building or highlighting throws.
        var analyzer = searcher.CreateAnalyzer(AnalyzerKind.Content, null);

        try
        {
            var query = QueryBuilder.BuildQuery(docWaitResult, filter);
            string[] hitWord = new string[textArr.Length];

            for (int i = 0; i < textArr.Length; i++)
            {
                var searchWord = textArr[i];

                // Resolves to the overload that builds a Highlighter from the query and from the
                // content info's tags.
                var frgments = EsSearchUtil.GetBestFragment(indexSearch, "Content", searchWord, query, analyzer);
                hitWord[i] = frgments;
            }

            return hitWord;
        }
        finally
        {
            analyzer?.Dispose();
        }
    }

    /// <summary>
    /// Runs the term-vector highlighter for one document and concatenates its fragments with no
    /// separator; returns null when the highlighter returns null.
    /// </summary>
    public static string? GetBestFragment(int docId, IndexReader indexReader, Query query, string highlightField, EsHighLightArgument highLightArg)
    {
        var fragments = GetBestFragments(docId, indexReader, query, highlightField, highLightArg);

        if (fragments is null)
        {
            return null;
        }

        return GetBestFragment(fragments);
    }

    /// <summary>
    /// FastVectorHighlighter reads stored term vectors, so the field needs them with positions and
    /// offsets. The local 5 is the fragment-list builder's margin, while fragment size and count
    /// come from highLightArg. Fragments come back ordered by score, each wrapped in the one chosen
    /// tag pair.
    /// </summary>
    public static string[]? GetBestFragments(int docId, IndexReader indexReader, Query query, string highlightField, EsHighLightArgument highLightArg)
    {
        var fragCharSize = 5;
        var fragListBuilder = new SimpleFragListBuilder(fragCharSize);

        var beginTag = highLightArg.PreTags is not null ? highLightArg.PreTags : "<em class='high-light'>";
        var endTag = highLightArg.PostTags is not null ? highLightArg.PostTags : "</em>";

        var fragmentsBuilder = new ScoreOrderFragmentsBuilder(new[] { beginTag }, new[] { endTag });

        var fastHighLighter = new FastVectorHighlighter(true, true, fragListBuilder, fragmentsBuilder);


        var fieldQuery = fastHighLighter.GetFieldQuery(query);

        var result = fastHighLighter.GetBestFragments(fieldQuery, indexReader, docId, highlightField, highLightArg.FragCharSize, highLightArg.MaxNumFragments);

        return result;
    }

    /// <summary>
    /// Returns a one-element array holding either the caller's pre-tag or the default opening tag.
    /// </summary>
    public static string[] PreTags(EsHighLightArgument highLightArg)
    {
        if (highLightArg.PreTags is not null)
        {
            return [highLightArg.PreTags];
        }

        var preTags = new[]
        {
            "<em class='high-light'>",
        };
        return preTags ?? BaseFragmentsBuilder.COLORED_PRE_TAGS;
    }

    /// <summary>
    /// Mirrors PreTags for the closing tag, defaulting to &lt;/em&gt;.
    /// </summary>
    public static string[] PostTags(EsHighLightArgument highLightArg)
    {
        if (highLightArg.PostTags is not null)
        {
            return [highLightArg.PostTags];
        }

        var postTags = new[]
        {
            "</em>",
        };

        return postTags ?? BaseFragmentsBuilder.COLORED_POST_TAGS;
    }

    public static string GetBestFragment(CoreScContentInfo contentInfo, string highlightField, string cutWord, Query query, Analyzer analyzer)
    {
        // Splits text into fragments of about 20 characters, which the QueryScorer ranks by how
        // well they match the query terms.
        var fragmenter = new SimpleFragmenter(20);

        var formater = new EsExHighLightImpl(contentInfo.PreTag ?? "<b>", contentInfo.PostTag ?? "</b>", cutWord);

        var queryscorer = new QueryScorer(query);

        var highlighter = new Highlighter(formater, queryscorer);

        highlighter.TextFragmenter = fragmenter;




        var result = GetBestFragment(highlightField, cutWord, highlighter, analyzer);

        return result;
    }

    /// <summary>
    /// Returns null for a blank cutWord and for a failed or empty highlighting result; otherwise
    /// all fragments are joined with an empty separator.
    /// </summary>
    public static string? GetBestFragment(string highlightField, string cutWord, Highlighter highlighter, Analyzer analyzer, int maxFrgCount = 10, ILogger? logger = null)
    {
        if (string.IsNullOrWhiteSpace(cutWord))
        {
            return null;
        }

        var result = GetBestFragments(highlightField, cutWord, highlighter, analyzer, maxFrgCount, logger);


        if (result is null)
        {
            return null;
        }

        if (result.Length == 0)
        {
            return null;
        }


        var fmt = GetBestFragment(result, "");

        return fmt;
    }



    /// <summary>
    /// Highlights val with a caller-supplied token stream and joins up to maxFrgCount fragments
    /// with sep, which by default puts nothing between them.
    /// </summary>
    public static string GetBestFragment(string val, Highlighter highlighter, TokenStream tokenStream, int maxFrgCount = 10, string sep = "")
    {

        var fragment = highlighter.GetBestFragments(tokenStream, val, maxFrgCount);

        var fmtFragment = GetBestFragment(fragment, sep);

        return fmtFragment;
    }

    /// <summary>
    ///  val的fragments, 在analyzer下, 通过highlighter得到的最匹配片段. null则代表没有匹配
    /// </summary>
    public static string[]? GetBestFragments(string field, string val, Highlighter highlighter, Analyzer analyzer, int maxFrgCount, ILogger? logger)
    {

        if (string.IsNullOrWhiteSpace(val))
        {
            return null;
        }

        using var stringReader = new StringReader(val);
        using (var tokenStream = analyzer.GetTokenStream(field, stringReader))
        {
            try
            {
                // A maxFrgCount of exactly 100 is replaced by half the text length, so 300
                // characters allow 150 fragments; any other value is used as given.
                var hightLightFm = highlighter.GetBestFragments(tokenStream, val, maxFrgCount == 100 ? (val.Length / 2) : maxFrgCount);

                tokenStream.Reset();
                return hightLightFm;
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Error GetBestFragment by Analyzer {Name}: {ExMessage}", analyzer?.GetType().Name, ex.Message);
            }

        }
        return null;
    }

    /// <summary>
    /// 通过分隔符, 格式化为一个整体字符串
    /// </summary>
    public static string GetBestFragment(string[] fragments, string? sep = null)
    {
        // Zero fragments give an empty string, and a single fragment is returned unchanged without
        // building anything.
        if (fragments.Length == 0)
        {
            return string.Empty;
        }
        else if (fragments.Length == 1)
        {
            return fragments[0];
        }

        // The initial capacity is the total length of the non-null fragments and does not count
        // separator characters.
        ValueStringBuilder vsb = new ValueStringBuilder(CountTxtLength(fragments!));

        try
        {
            for (int i = 0; i < fragments.Length; i++)
            {
                // Null entries are skipped, but the separator check uses the index. So [null, "b"]
                // with "," gives ",b", while ["a", null, "b"] gives "a,b".
                if (fragments[i] is null)
                {
                    continue;
                }

                if (sep is not null)
                {
                    if (i > 0)
                    {
                        vsb.Append(sep);

                    }
                }


                vsb.Append(fragments[i]);
            }

            return vsb.ToString();
        }
        finally
        {
            vsb.Dispose();
        }
    }

    /// <summary>
    /// Sums the lengths of the non-null entries and returns 0 for an array in which every entry is
    /// null.
    /// </summary>
    static int CountTxtLength(string[] fragments)
    {
        var r = 0;
        for (int i = 0; i < fragments.Length; i++)
        {
            if (fragments[i] is null)
            {

                continue;
            }

            r += fragments[i].Length;
        }

        return r;
    }
}
