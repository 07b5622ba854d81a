/*
 * Reads a query file through SourceFile, then lexes and parses it with ANTLR inside the
 * constructor, so a constructed object already holds its results. Error collectors are attached to
 * the lexer and parser before any work runs, so IsValid reflects both phases. The token list, a
 * per-type lookup and a few type-presence flags are computed once and then exposed unchanged.
 * Token infos are derived from the same token list but may omit tokens that have no usable
 * mapping.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;

internal class QueryDocument : IDisposable
{
    private readonly AntlrInputStream inputStream;
    private readonly QueryLexer lexer;
    private readonly CommonTokenStream tokenStream;
    private readonly QueryParser parser;
    private readonly ErrorCollector<int> lexerErrors;
    private readonly ErrorCollector<IToken> parserErrors;
    private readonly string filePath;
    private readonly SourceFile source;
    private readonly IList<IToken> tokens;
    private readonly TokenInfo[] tokenInfos;
    private readonly ILookup<int, IToken> tokensByType;
    private readonly List<string> messages = new();
    private readonly bool isPath;
    private readonly bool containsType25;
    private readonly bool containsType24;
    private readonly bool containsType17Or18;

    public List<string> Messages => messages;
    public ILookup<int, IToken> TokensByType => tokensByType;

    public QueryDocument(string path)
    {
        // Only checks for separator characters: "q.txt" gives false, while "dir/q.txt" or
        // "dir\q.txt" gives true.
        var pathGiven = path.Contains('\\') || path.Contains('/');
        this.filePath = path;
        this.source = new SourceFile(path);
        var input = new AntlrInputStream(this.source.ReadText());
        var queryLexer = new QueryLexer(input);
        var stream = new CommonTokenStream(queryLexer);
        var queryParser = new QueryParser(stream);
        var lexerListener = new ErrorCollector<int>();
        var parserListener = new ErrorCollector<IToken>();
        queryLexer.AddErrorListener(lexerListener);
        queryParser.AddErrorListener(parserListener);
        this.inputStream = input;
        this.lexer = queryLexer;
        this.tokenStream = stream;
        this.parser = queryParser;
        this.lexerErrors = lexerListener;
        this.parserErrors = parserListener;
        // Fill reads tokens up to end of input, so GetTokens returns the complete list before
        // mainQ parses the stream.
        stream.Fill();
        this.tokens = stream.GetTokens();
        queryParser.mainQ();
        // Tokens for which CreateTokenInfo returns null are filtered out, so this array can be
        // shorter than tokens; the ! only silences the nullable warning.
        this.tokenInfos = this.tokens.Select(ToTokenInfo).Where(static info => info is not null).ToArray()!;
        var lookup = this.tokens.ToLookup(static token => token.Type);
        this.tokensByType = lookup;
        // A lookup yields an empty sequence for an absent key, so these flags are simply false
        // when a type never occurs.
        this.containsType17Or18 = lookup[17].Any() || lookup[18].Any();
        this.containsType25 = lookup[25].Any();
        this.containsType24 = lookup[24].Any();
        this.isPath = pathGiven;
    }

    /// <summary>
    /// Trivia tokens, and any token when the source has no mappings, get a null mapping. Otherwise
    /// the token's start and stop indices select a mapping, and a missing mapping or Origin returns
    /// null so the token is dropped.
    /// </summary>
    private TokenInfo? CreateTokenInfo(IToken token)
    {
        if (TokenClassifier.IsTrivia(token))
            return new TokenInfo(token, source, null);
        if (!source.HasMappings())
            return new TokenInfo(token, source, null);
        var start = token.StartIndex;
        var stop = token.StopIndex;
        var mapping = source.FindMapping(in start, in stop);
        if (mapping is null || mapping.Origin is null)
            return null;
        return new TokenInfo(token, source, mapping);
    }

    /// <summary>
    /// Evaluated on each access from the collectors' current state; any lexer or parser error makes
    /// it false.
    /// </summary>
    public bool IsValid => !lexerErrors.HasErrors() && !parserErrors.HasErrors();
    public bool IsPath => this.isPath;
    public bool ContainsType25 => this.containsType25;
    public bool ContainsType24 => this.containsType24;
    public bool ContainsType17Or18 => this.containsType17Or18;
    public string FilePath => this.filePath;
    public SourceFile Source => this.source;
    public IList<IToken> GetTokens() => this.tokens;
    public TokenInfo[] GetTokenInfos() => this.tokenInfos;
    public IEnumerable<IToken> GetTokens(int type) => this.tokensByType[type];
    public override string ToString() => this.filePath;
    public void Dispose()
    {
    }

    private TokenInfo? ToTokenInfo(IToken token) => this.CreateTokenInfo(token);
}
