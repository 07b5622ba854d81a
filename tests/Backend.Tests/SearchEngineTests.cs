using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using VeltaZa.Backend.Common.Search;
using Microsoft.Extensions.Caching.Memory;
using Lucene.Net.Util;
using VeltaZa.Backend.Queries;
using VeltaZa.Backend.Searching.Domain;
using VeltaZa.eval;
using VeltaZa.QueryLanguage;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The search engine: query strings compiled into predicates (QueryCompiler, QueryPredicateCompiler over the query language's
/// lexer and Roslyn scripting), Chinese segmentation, and a Lucene index written and searched through the project's classes.
/// </summary>
public class SearchEngineTests
{
    private sealed class SynonymTable : QueryCompileOptions
    {
        public string[]? GetSynonyms(string word) => word == "invoice" ? ["invoice", "bill"] : null;
    }

    private static async Task<CompiledQuery> Compile(string text, QueryCompileOptions? options = null)
        => await new QueryCompiler(options).CompileAsync(text);

    [Fact]
    public async Task Query_with_and_or_not_and_parentheses_compiles_to_a_predicate()
    {
        using var query = await Compile("(report OR invoice) AND NOT draft");

        Assert.True(query.Matcher.IsMatch("the monthly report"));
        Assert.True(query.Matcher.IsMatch("INVOICE 42"));
        Assert.False(query.Matcher.IsMatch("report draft"));
        Assert.False(query.Matcher.IsMatch("memo"));
        Assert.True(query.HasWildcard == false && query.IsSimple);
        Assert.Contains("||", query.Matcher.SourceText);
        Assert.Contains("&&", query.Matcher.SourceText);
        Assert.Contains("!", query.Matcher.SourceText);
    }

    [Fact]
    public async Task Words_side_by_side_must_all_match()
    {
        using var query = await Compile("annual budget");

        Assert.True(query.Matcher.IsMatch("budget for the annual plan"));
        Assert.False(query.Matcher.IsMatch("annual plan"));
    }

    [Fact]
    public async Task Quoted_phrase_is_matched_as_a_whole_and_its_modifier_is_dropped()
    {
        using var query = await Compile("\"annual budget\"~2");

        Assert.True(query.HasPhrase == false && query.Query.HasToken25);
        Assert.True(query.Matcher.IsMatch("the Annual Budget of 2025"));
        Assert.False(query.Matcher.IsMatch("budget annual"));
    }

    [Fact]
    public async Task Wildcard_term_is_matched_as_a_regex_parameter()
    {
        using var query = await Compile("rep?rt");

        Assert.True(query.HasWildcard);
        Assert.Contains("parameters[0]", query.Matcher.SourceText);
        Assert.True(query.Matcher.IsMatch("REPORT.docx"));
        Assert.True(query.Matcher.IsMatch("repart"));
        Assert.False(query.Matcher.IsMatch("reprt"));
    }

    [Fact]
    public async Task Group_after_a_word_is_joined_with_or()
    {
        using var query = await Compile("memo (report invoice)");

        Assert.True(query.Matcher.IsMatch("memo"));
        Assert.True(query.Matcher.IsMatch("report and invoice"));
        Assert.False(query.Matcher.IsMatch("report"));
    }

    [Fact]
    public async Task Chinese_query_in_full_width_is_compiled()
    {
        using var query = await Compile("（报告 ＯＲ “年度 预算”） ＮＯＴ 草稿");

        Assert.True(query.Matcher.IsMatch("二〇二五年度 预算报告"));
        Assert.True(query.Matcher.IsMatch("季度报告"));
        Assert.False(query.Matcher.IsMatch("报告草稿"));
        Assert.False(query.Matcher.IsMatch("年度预算"));
    }

    [Fact]
    public async Task Word_with_synonyms_matches_any_of_them()
    {
        using var query = await Compile("invoice", new SynonymTable());

        Assert.True(query.Matcher.IsMatch("a bill of sale"));
        Assert.True(query.Matcher.IsMatch("invoice"));
        Assert.False(query.Matcher.IsMatch("receipt"));
    }

    [Fact]
    public async Task Query_the_lexer_refuses_is_not_compiled()
    {
        var error = await Assert.ThrowsAsync<ArgumentException>(() => Compile("report\\"));
        Assert.Equal("query", error.ParamName);
    }

    [Fact]
    public async Task Query_that_makes_no_expression_gives_the_transform_error_with_the_token()
    {
        var error = await Assert.ThrowsAsync<QueryTransformException>(() => Compile("(report OR"));

        Assert.Contains(error.Errors, e => e.RawToken?.Text == "OR");
        Assert.Contains("'OR' 语法不正确", error.Message);
    }

    [Fact]
    public void Translation_maps_each_token_to_its_code()
    {
        using var parsed = new ParsedQuery("report OR invoice");
        var translation = QueryPredicateCompiler.Translate(parsed, null);

        Assert.NotNull(translation);
        Assert.StartsWith("p1 => ", translation.Name);
        var blocks = translation.Writer.Blocks;
        Assert.Equal(new[] { "report", "OR", "invoice" }, blocks.Select(b => b.Token.Text));
        Assert.All(blocks, b => Assert.Equal(b.Code, translation.Name.Substring(b.OutputRange.Begin, b.OutputRange.End - b.OutputRange.Begin)));
    }

    [Fact]
    public void Query_of_operators_only_translates_to_nothing()
    {
        Assert.Null(QueryPredicateCompiler.Translate("AND", null));
    }

    private static IndexWriterHost OpenIndex(DirectoryInfo folder)
    {
        var host = new IndexWriterHost(new FileSystemIndexDirectory(folder));
        host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)));
        return host;
    }

    private static Document FileDocument(string path, string content) => new()
    {
        new StringField("path", path, Field.Store.YES),
        new TextField("content", content, Field.Store.YES),
    };

    [Fact]
    public async Task Index_written_by_the_writer_host_is_searched_and_filtered_with_a_compiled_query()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            using (var host = OpenIndex(folder))
            {
                Assert.Equal(folder.FullName, host.Location);
                host.Writer.AddDocument(FileDocument("/docs/report.txt", "annual budget report for 2025"));
                host.Writer.AddDocument(FileDocument("/docs/draft.txt", "draft report, not final"));
                host.Writer.AddDocument(FileDocument("/docs/invoice.txt", "invoice 42 for the budget"));
                IndexWriteOperation done = null;
                host.OperationCompleted += (_, operation) => done = operation;
                await host.RunAsync(new IndexWriteRequest("Commit", "test"), new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, Commit = true });
                Assert.Equal(0, host.PendingCount);
                Assert.False(host.IsRunning);
                Assert.NotNull(host.LastFinished);
            }

            using (var host = OpenIndex(folder))
            {
                var searcher = new IndexSearcher(host.Reader);
                var hits = searcher.Search(new TermQuery(new Term("content", "report")), 10).ScoreDocs;
                var paths = hits.Select(h => searcher.Doc(h.Doc).Get("path")).OrderBy(p => p).ToArray();
                Assert.Equal(new[] { "/docs/draft.txt", "/docs/report.txt" }, paths);

                using var query = await Compile("report AND NOT draft");
                var matching = hits.Select(h => searcher.Doc(h.Doc)).Where(d => query.Matcher.IsMatch(d.Get("content"))).Select(d => d.Get("path"));
                Assert.Equal(new[] { "/docs/report.txt" }, matching);
            }
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public async Task Optimize_merges_the_index_and_drops_deleted_documents()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            using var host = OpenIndex(folder);
            for (var i = 0; i < 3; i++)
            {
                host.Writer.AddDocument(FileDocument($"/docs/{i}.txt", $"file {i}"));
                host.Writer.Commit();
            }
            host.Writer.DeleteDocuments(new Term("path", "/docs/1.txt"));
            host.Writer.Commit();

            IndexOptimizer.Optimize(host.Writer, onlyExpungeDeletes: false, maxSegmentCount: 1);
            host.Writer.Commit();

            using var reader = host.OpenNewReader();
            Assert.Single(reader.Leaves);
            Assert.Equal(2, reader.NumDocs);
            Assert.Equal(2, reader.MaxDoc);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Directory_for_writing_clears_a_folder_that_holds_no_index()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            File.WriteAllText(Path.Combine(folder.FullName, "leftover.tmp"), "x");

            using var directory = new FileSystemIndexDirectory(folder).OpenForWriting(out var created);

            Assert.True(created);
            Assert.False(File.Exists(Path.Combine(folder.FullName, "leftover.tmp")));
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Search_hit_is_highlighted_with_the_html_formatter()
    {
        const string text = "The annual budget report, and the budget plan.";
        var analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48);
        var formatter = new HtmlFormatter2("<em>", "</em>", text);
        var highlighter = new Highlighter(formatter, new QueryScorer(new TermQuery(new Term("content", "budget")))) { TextFragmenter = new NullFragmenter() };

        var fragment = highlighter.GetBestFragment(analyzer, "content", text);

        Assert.Equal("The annual <em>budget</em> report, and the <em>budget</em> plan.", fragment);
        Assert.Equal("The annual <em>budget</em> report, and the <em>budget</em> plan", formatter.builder.ToString()); // up to the last token
    }

    [Fact]
    public void Search_cache_drops_its_entries_when_cleared()
    {
        using var cache = new VeltaZa.Backend.asset.lucene_n.MemoryCache();
        cache._cache.Set("report", new[] { "/docs/report.txt" }, cache.SlidingWindowPolicy);
        var before = cache._cache;

        cache.Clear();

        Assert.True(before.TryGetValue("report", out _));
        Assert.False(cache._cache.TryGetValue("report", out _));
    }
    private static List<string> Analyze(Lucene.Net.Analysis.Analyzer analyzer, string text)
    {
        var terms = new List<string>();
        using var stream = analyzer.GetTokenStream("content", new StringReader(text));
        var term = stream.AddAttribute<Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute>();
        stream.Reset();
        while (stream.IncrementToken())
            terms.Add(term.ToString());
        stream.End();
        return terms;
    }

    [Fact]
    public void Chinese_text_is_segmented_into_words_by_the_dictionary_analyzer()
    {
        using var analyzer = new DictionaryAnalyzer(new WordSegmenter());

        var terms = Analyze(analyzer, "我们在北京大学学习 Lucene Search");

        Assert.Contains("北京大学", terms);
        Assert.Contains("学习", terms);
        Assert.Contains("lucene", terms); // lower-cased
        Assert.DoesNotContain(terms, t => string.IsNullOrWhiteSpace(t));
        Assert.Equal(terms, Analyze(analyzer, "我们在北京大学学习 Lucene Search")); // the analyzer's tokenizer is reused
    }

    [Fact]
    public void Tokenizer_skips_separators_and_reports_the_words_offsets()
    {
        using var analyzer = new DictionaryAnalyzer(new WordSegmenter());
        using var stream = analyzer.GetTokenStream("content", new StringReader("文档/报告|数据"));
        var term = stream.AddAttribute<Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute>();
        var offset = stream.AddAttribute<Lucene.Net.Analysis.TokenAttributes.IOffsetAttribute>();
        var found = new List<(string, int, int)>();
        stream.Reset();
        while (stream.IncrementToken())
            found.Add((term.ToString(), offset.StartOffset, offset.EndOffset));
        stream.End();

        Assert.Equal(new[] { ("文档", 0, 2), ("报告", 3, 5), ("数据", 6, 8) }, found);
    }

    [Fact]
    public async Task Search_engine_gives_the_query_compiler_its_synonyms()
    {
        var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data/Resource/PanGu/Dictionaries");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Synonym.txt"), "电脑,计算机\ninvoice,bill\n");
        try
        {
            var synonyms = new SynonymDictionary();
            var engine = new SearchEngineCore(synonyms);
            await synonyms.InitAsync(null!);
            await engine.InitAsync(null!);

            using var query = await new QueryCompiler(engine).CompileAsync("电脑");

            Assert.Equal(new[] { "电脑", "计算机" }, engine.GetSynonyms("计算机"));
            Assert.Null(engine.GetSynonyms("报告"));
            Assert.True(query.Matcher.IsMatch("一台计算机"));
            Assert.True(query.Matcher.IsMatch("新电脑"));
            Assert.False(query.Matcher.IsMatch("手机"));
        }
        finally
        {
            File.Delete(Path.Combine(folder, "Synonym.txt"));
        }
    }

    [Fact]
    public void Chinese_index_written_with_the_dictionary_analyzer_is_searched_by_word()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            var analyzer = new DictionaryAnalyzer(new WordSegmenter());
            using (var host = new IndexWriterHost(new FileSystemIndexDirectory(folder)))
            {
                host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer));
                host.Writer.AddDocument(FileDocument("/docs/a.txt", "北京大学的年度预算报告"));
                host.Writer.AddDocument(FileDocument("/docs/b.txt", "上海的天气很好"));
                host.Writer.Commit();

                using var reader = host.OpenNewReader();
                var searcher = new IndexSearcher(reader);
                var parser = new Lucene.Net.QueryParsers.Classic.QueryParser(LuceneVersion.LUCENE_48, "content", analyzer);
                string[] Find(string text) => searcher.Search(parser.Parse(text), 10).ScoreDocs.Select(h => searcher.Doc(h.Doc).Get("path")).ToArray();

                Assert.Equal(new[] { "/docs/a.txt" }, Find("报告"));
                Assert.Equal(new[] { "/docs/a.txt" }, Find("北京大学 深圳"));
                Assert.Equal(new[] { "/docs/b.txt" }, Find("天气"));
                Assert.Empty(Find("深圳"));
            }
        }
        finally
        {
            folder.Delete(true);
        }
    }
    [Fact]
    public async Task Lexical_search_service_finds_files_of_a_small_index_by_chinese_and_english_words()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            var engine = new SearchEngineCore(new SynonymDictionary());
            using var host = new IndexWriterHost(new FileSystemIndexDirectory(folder));
            host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
            foreach (var (id, path, content) in new[]
            {
                ("1", "/docs/预算报告.txt", "北京大学的年度预算"),
                ("2", "/docs/weather.txt", "上海的天气很好 weather report"),
                ("3", "/docs/notes.txt", "meeting notes"),
            })
            {
                host.Writer.AddDocument(new Document
                {
                    new StringField("Id", id, Field.Store.YES),
                    new TextField("Name", Path.GetFileName(path), Field.Store.NO),
                    new TextField("Path", path, Field.Store.YES),
                    new TextField("Content", content, Field.Store.NO),
                });
            }
            host.Writer.Commit();
            var service = new VeltaZa.Backend.asset.lucene_n.LexicalSearchService(new VeltaZa.Backend.asset.lucene_n.LocalSearchService(host, engine));

            var response = await service.Search(new VeltaZa.Backend.asset.lucene_n.LexicalSearchRequest(["报告", "北京大学", "report", "meeting AND weather", "深圳"]));

            string[] Paths(int i) => response.Domains[i].Domain.Hits.Select(h => h.Path!).OrderBy(p => p).ToArray();
            Assert.Null(response.Error);
            Assert.Equal("报告", response.Domains[0].Query.GetQueryString());
            Assert.Equal(new[] { "/docs/预算报告.txt" }, Paths(0)); // the file name, segmented
            Assert.Equal(new[] { "/docs/预算报告.txt" }, Paths(1));
            Assert.Equal(new[] { "/docs/weather.txt" }, Paths(2));
            Assert.Empty(Paths(3));
            Assert.Equal(0, response.Domains[4].Domain.TotalHits);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Local_search_reads_the_query_language_into_the_engines_clauses()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            var engine = new SearchEngineCore(new SynonymDictionary());
            using var host = new IndexWriterHost(new FileSystemIndexDirectory(folder));
            host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
            foreach (var (path, content) in new[] { ("/zoo/walrus.txt", "notes on the arctic walrus"), ("/zoo/giraffe.txt", "a tall giraffe eats leaves"), ("/zoo/zebra.txt", "the zebra has stripes") })
                host.Writer.AddDocument(new Document { new StringField("Id", path, Field.Store.YES), new TextField("Name", Path.GetFileName(path), Field.Store.NO), new TextField("Path", path, Field.Store.YES), new TextField("Content", content, Field.Store.NO) });
            host.Writer.Commit();
            var local = new VeltaZa.Backend.asset.lucene_n.LocalSearchService(host, engine);
            string[] Names(string text) => local.SearchDomain(text, new VeltaZa.Backend.asset.lucene_n.SearchRequestContext(10), null).Hits.Select(h => Path.GetFileNameWithoutExtension(h.Path!)).OrderBy(n => n).ToArray();

            Assert.Equal(new[] { "giraffe", "walrus" }, Names("walrus or giraffe"));
            Assert.Empty(Names("walrus giraffe")); // and by default
            Assert.Equal(new[] { "zebra" }, Names("stripes or leaves and not tall"));
            Assert.Equal(new[] { "walrus", "zebra" }, Names("NOT giraffe"));
            Assert.Equal(new[] { "giraffe" }, Names("gir*"));
            Assert.Equal(new[] { "walrus" }, Names("\"arctic walrus\""));
            Assert.Empty(Names("\"walrus arctic\""));
            Assert.Equal(new[] { "zebra" }, Names("(zebra or walrus) and stripes"));
            Assert.Empty(Names("Content:(zoo)")); // the folder is in the path, not the text
            Assert.Equal(3, Names("*:*").Length);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Local_search_pages_its_hits_with_a_cursor_and_reads_a_broken_query_as_words()
    {
        var folder = Directory.CreateTempSubdirectory("search-index-");
        try
        {
            var engine = new SearchEngineCore(new SynonymDictionary());
            using var host = new IndexWriterHost(new FileSystemIndexDirectory(folder));
            host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
            for (var i = 0; i < 3; i++)
                host.Writer.AddDocument(new Document { new StringField("Id", $"{i}", Field.Store.YES), new TextField("Content", "北京大学的报告 (draft", Field.Store.NO) });
            host.Writer.Commit();
            var local = new VeltaZa.Backend.asset.lucene_n.LocalSearchService(host, engine);
            var context = new VeltaZa.Backend.asset.lucene_n.SearchRequestContext(2);

            var first = local.SearchDomain("北京大学", context, null);
            var second = local.SearchDomain("北京大学", context, first.Next);
            var broken = local.SearchDomain("(draft", context, null);

            Assert.Equal(3, first.TotalHits);
            Assert.Equal(2, first.Hits.Count);
            Assert.NotNull(first.Next);
            Assert.Single(second.Hits);
            Assert.Null(second.Next);
            Assert.Equal(3, first.Hits.Concat(second.Hits).Select(h => h.Id).Distinct().Count());
            Assert.Equal(3, broken.TotalHits);
        }
        finally
        {
            folder.Delete(true);
        }
    }
    [Fact]
    public async Task Program_registrations_give_the_query_compiler_the_search_engine()
    {
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
        var container = new Castle.Windsor.WindsorContainer();
        Microsoft.Extensions.DependencyInjection.ServiceCollectionServiceExtensions.AddSingleton<Castle.Windsor.IWindsorContainer>(services, container);
        var environment = new Microsoft.Extensions.Hosting.Internal.HostingEnvironment { ContentRootPath = AppContext.BaseDirectory, EnvironmentName = "Production" };

        VeltaZa.Backend.Application.Startup.StartupServiceRegistration.Registrar(services, new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build(), environment);
        var compiler = container.Resolve<QueryCompiler>();
        using var query = await compiler.CompileAsync("report AND NOT draft");

        Assert.Same(container.Resolve<SearchEngineCore>(), container.Resolve<QueryCompileOptions>());
        Assert.Contains(typeof(IAsyncInitService), container.Kernel.GetHandler(typeof(SearchEngineCore)).ComponentModel.Services); // started with the startup services
        Assert.True(query.Matcher.IsMatch("the report"));
        Assert.False(query.Matcher.IsMatch("the draft report"));
    }
}
