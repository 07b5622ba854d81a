/*
 * Immutable pairing of a token with a slop count that caches the token's text at construction.
 */
using System.Diagnostics;
using Antlr4.Runtime;
using Token = Antlr4.Runtime.IToken;


[DebuggerDisplay("Text = {Text}, Slop = {Slop}, Token = {Token}")]
readonly struct SlopToken
{
    public readonly Token Token;


    public readonly int Slop;

    public readonly string Text;

    public SlopToken(Token token, int slop)
    {
        Token = token;
        Slop = slop;
        ref SlopToken local = ref this;
        string text;
        // Quoted tokens store their unquoted text, so for them Text differs from Token.Text.
        if (!TokenExtensions.IsQuoted(token))
        {
            text = token.Text;
        }
        else
        {
            text = TokenExtensions.GetUnquotedText(token);
        }

        Text = text;
    }
}
