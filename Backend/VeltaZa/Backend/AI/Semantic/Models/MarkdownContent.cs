/*
 * Wraps a Markdown string. ToString returns the text unchanged, and the debugger display shows
 * that same text.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic.Models;

/// <summary>
/// Markdown content
/// </summary>
[DebuggerDisplay("Text = {Text}")]
public class MarkdownContent
{
    public MarkdownContent(string text)
    {
        Text = text;
    }

    public string Text { get; set; }

    public override string ToString()
    {
        return Text;
    }
}
