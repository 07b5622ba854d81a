using System;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Lucene.Net.Util;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.FileSystem;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Searches the text of one file (FileTextSearcher): the lines of a file a request asks for, and the parts of a file's text that
/// a search's texts match, highlighted (the search engine's analyzer over the Content field, as the file index reads it).
/// </summary>
internal class FileTextSearcher
{
    private const string ContentField = "Content";

    private const int DefaultFragCharSize = 50;

    private const int DefaultMaxNumFragments = 100;

    private readonly FileTextReader _reader;

    private readonly Analyzer _analyzer;

    public FileTextSearcher(FileTextReader reader, SearchEngineCore engine)
    {
        _reader = reader;
        _analyzer = new DictionaryAnalyzer(engine.Segmenter);
    }

    /// <summary>The lines of the file the request asks for; none when the file has no text.</summary>
    public async Task<string[]> GetLinesAsync(FileLinesRequest request)
    {
        var text = (await _reader.ReadTextAsync(request.Path, new ContentResolveOptions { StripEmptyLines = false })).Text;
        if (text == null)
        {
            return Array.Empty<string>();
        }

        var lines = FileTextReader.SplitLines(text).Skip(Math.Max(0, request.Start));
        return (request.Count > 0 ? lines.Take(request.Count) : lines).ToArray();
    }

    /// <summary>
    /// The fragments of the file's text that the query's texts match, joined, with the matches between the fragment
    /// options' tags; the whole text when nothing matches; null when the file has no text.
    /// </summary>
    public async Task<string> SearchTextAsync(PagedQueryArgument argument)
    {
        var text = (await _reader.ReadTextAsync(argument.Path, ContentResolveOptions.Default)).Text;
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        var query = ParseQuery(argument.SearchArgument);
        if (query == null)
        {
            return text;
        }

        var options = argument.FragmentOptions;
        var formatter = options?.PreTags != null || options?.PostTags != null
            ? new SimpleHTMLFormatter(options.PreTags ?? string.Empty, options.PostTags ?? string.Empty)
            : new SimpleHTMLFormatter();
        var scorer = new QueryScorer(query, ContentField);
        var highlighter = new Highlighter(formatter, scorer)
        {
            TextFragmenter = new SimpleSpanFragmenter(scorer, options?.FragCharSize > 0 ? options.FragCharSize : DefaultFragCharSize),
            MaxDocCharsToAnalyze = text.Length
        };
        var fragments = highlighter.GetBestFragments(_analyzer, ContentField, text,
            options?.MaxNumFragments > 0 ? options.MaxNumFragments : DefaultMaxNumFragments);
        return fragments.Length > 0 ? string.Join(string.Empty, fragments) : text;
    }

    private Query ParseQuery(PagedQuery query)
    {
        var texts = query?.QueryTextGroup?.Items?
            .Select(item => item.Text)
            .Where(text => !string.IsNullOrWhiteSpace(text))
            .ToArray();
        if (texts == null || texts.Length == 0)
        {
            return null;
        }

        var parser = new QueryParser(LuceneVersion.LUCENE_48, ContentField, _analyzer);
        var searchText = string.Join(" ", texts);
        try
        {
            return parser.Parse(searchText);
        }
        catch (ParseException)
        {
            return parser.Parse(QueryParserBase.Escape(searchText));
        }
    }
}
