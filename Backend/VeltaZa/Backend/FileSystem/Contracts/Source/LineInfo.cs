/*
 * Pairs a text fragment with a float ratio that defaults to zero, and converts implicitly to the
 * fragment or to its string text.
 */
using Priravio.Text.Split;
namespace VeltaZa.Backend.FileSystem.Contracts.Source;
using System.Diagnostics;
using VeltaZa.Backend.AI.Semantic.Search;

[DebuggerDisplay("Text={Text.Text}, Ratio={Ratio}")]
internal struct LineInfo(StringFragment text, float ratio = 0)
{
    /// <summary>
    /// Wraps a plain string in a new StringFragment.
    /// </summary>
    public LineInfo(string text, float ratio = 0f) : this(new StringFragment(text), ratio)
    {
        
    }
    public readonly StringFragment Text => text;

    public readonly float Ratio => ratio;

    public static implicit operator string(LineInfo line) => line.Text.Text;

    public static implicit operator StringFragment(LineInfo line) => line.Text;
}
