namespace VeltaZa;

/// <summary>
/// A tag recognized in a file, with how sure the recognition is (RecognitionTag).
/// </summary>
internal class RecognitionTag
{
    public string Tag { get; set; }

    public float Ratio { get; set; }
}
