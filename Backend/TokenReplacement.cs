using System.Diagnostics;

using VeltaZa.QueryLanguage;

/// <summary>
/// The text and the range of the typed query that a lexed token stands for
/// (see <see cref="QueryToken"/> and <see cref="QuerySource.FindMapping"/>)
/// </summary>
[DebuggerDisplay("Text = {Text}, Range = {Range}")]
class TokenReplacement
{
    public TokenReplacement(string text, Offset range)
    {
        this.Text = text;
        this.Range = range;
    }

    /// <summary>
    /// Gets the text of the typed query
    /// </summary>
    public string Text { get; }

    /// <summary>
    /// Gets the range (first and last index) in the typed query
    /// </summary>
    public Offset Range { get; }
}
