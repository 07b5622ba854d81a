using Antlr4.Runtime;
using VeltaZa.QueryLanguage;
using Xunit;

namespace QueryLanguage.Tests;

public class QueryLanguageTests
{
    [Fact]
    public void Query_with_operators_groups_phrase_term_and_regex_lexes_and_parses()
    {
        const string text = "(report OR invoice) AND NOT draft \"annual budget\"~2 \"plan*\" rep?rt";
        using var query = new ParsedQuery(text);

        Assert.True(query.IsValid);
        var types = query.GetTokens().Where(t => t.Channel == TokenConstants.DefaultChannel).Select(t => t.Type).ToArray();
        Assert.Equal(new[] { 1, 23, 18, 23, 2, 17, 19, 23, 25, 13, 26, 24, -1 }, types);
        Assert.All(query.GetTokensOfType(20), t => Assert.Equal(TokenConstants.HiddenChannel, t.Channel));
        Assert.True(query.HasToken17Or18);
        Assert.True(query.HasToken25);
        Assert.True(query.HasToken24);
        Assert.False(Parse(text).errors.FoundAtLeastOneSyntaxError);
    }

    [Fact]
    public void Malformed_query_is_reported_by_the_error_listeners()
    {
        using var query = new ParsedQuery("report\\");
        Assert.False(query.IsValid);

        Assert.True(Parse("(report OR").errors.FoundAtLeastOneSyntaxError);
    }

    [Fact]
    public void Full_width_input_is_read_as_ascii_and_mapped_back()
    {
        using var query = new ParsedQuery("（报告 ＯＲ “年度 预算”）");

        Assert.True(query.IsValid);
        var items = query.GetItems().Where(t => t.Type != -1 && t.Channel == TokenConstants.DefaultChannel).ToArray();
        Assert.Equal(new[] { 1, 23, 18, 25, 2 }, items.Select(t => t.Type));
        Assert.Equal("“年度 预算”", items[3].Text);
    }

    [Theory]
    [InlineData(@"C:\Users\report.docx", true)]
    [InlineData(@"\\server\share\plans", true)]
    [InlineData("/home/user/report.docx", true)]
    [InlineData("report AND invoice", false)]
    [InlineData("C: report", false)]
    public void A_query_that_is_a_rooted_path_is_a_special_query(string text, bool special)
    {
        using var query = new ParsedQuery(text);

        Assert.Equal(special, query.IsSpecialQuery);
    }

    private static (gh_eval_agx.MainQContext tree, SyntaxErrorTrackingListener<IToken> errors) Parse(string text)
    {
        var parser = new gh_eval_agx(new CommonTokenStream(new gh_eval_agv(new AntlrInputStream(text))));
        var errors = new SyntaxErrorTrackingListener<IToken>();
        parser.AddErrorListener(errors);
        return (parser.mainQ(), errors);
    }
}
