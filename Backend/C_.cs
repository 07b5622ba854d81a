using Antlr4.Runtime;
using System;
using System.Diagnostics;

#region Token Stream

[DebuggerDisplay("Text = {Text}, StartIndex = {StartIndex}, StopIndex = {StopIndex}, Type = {Type}, RawToken = {RawToken}")]
class QueryToken : IToken
{
    public QueryToken(IToken rawToken, TokenReplacement replacement)
    {
        this.RawToken = rawToken;
        this.Replacement = replacement;

        if (replacement != null)
        {
            this.Text = replacement.Text ?? "";
            this.StartIndex = replacement.Range.Begin;
            this.StopIndex = replacement.Range.End;
        }
        else
        {
            this.Text = rawToken.Text;
            this.StartIndex = rawToken.StartIndex;
            this.StopIndex = rawToken.StopIndex;
        }
    }

    public TokenReplacement Replacement { get; }
    public IToken RawToken { get; }
    public string Text { get; init; }
    public int StartIndex { get; init; }
    public int StopIndex { get; init; }

    public int TokenIndex => RawToken.TokenIndex;
    public int Type => RawToken.Type;
    public int Line => RawToken.Line;
    public int Column => RawToken.Column;
    public int Channel => RawToken.Channel;
    public ITokenSource TokenSource => RawToken.TokenSource;
    public ICharStream InputStream => RawToken.InputStream;
    public bool Handled { get; set; }

    public override string ToString() => RawToken.ToString();
}

/// <summary>
/// Represents a query string transformation error
/// </summary>
sealed class QueryTransformException : Exception
{
    private readonly QueryTransformError[] errors;

    /// <summary>
    /// Gets the transformation errors from this query transformation
    /// </summary>
    public QueryTransformError[] Errors => errors;

    /// <summary>
    /// Construct a new query transformation error
    /// </summary>
    public QueryTransformException(string message, Exception innerException, QueryTransformError[] errors) 
        : base(message, innerException)
    {
        this.errors = errors;
    }
}

/// <summary>
/// Represents a single transformation error
/// </summary>
[DebuggerDisplay("Token = {RawToken}, Message = {Message}, TransformToken = {TransformToken}")]
class QueryTransformError
{
    public QueryTransformError(string message, VeltaZa.QueryLanguage.CodeBuilder.Block transformToken)
    {
        this.Message = message;
        this.TransformToken = transformToken;
        if (transformToken != null)
        {
            this.RawToken = transformToken.Token;
        }
    }

    /// <summary>
    /// Gets the query transform token that this error references
    /// </summary>
    public VeltaZa.QueryLanguage.CodeBuilder.Block TransformToken { get; init; }

    /// <summary>
    /// Gets the token that this error references
    /// </summary>
    public IToken RawToken { get; init; }

    /// <summary>
    /// Gets the error message
    /// </summary>
    public string Message { get; init; }
}
#endregion
