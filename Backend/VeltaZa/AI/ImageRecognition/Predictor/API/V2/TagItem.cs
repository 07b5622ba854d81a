/*
 * Immutable predicted tag made of a tag code, a score and an optional translation.
 */
using System.Diagnostics;

namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

[DebuggerDisplay("Tag={Tag}, Ratio={Ratio}")]
public struct TagItem
{
    /// <summary>
    /// Display text prefers the translation: TagItem("cat", 0.9f) shows "cat", while adding the
    /// translation "neko" shows "neko".
    /// </summary>
    public string Tag => Translation ?? TagCode;

    public string TagCode { get; }

    public string? Translation { get; }

    public float Ratio { get; }

    public TagItem(string tagCode, float ratio, string? translation = null)
    {
        TagCode = tagCode;
        Ratio = ratio;
        Translation = translation;
    }
}
