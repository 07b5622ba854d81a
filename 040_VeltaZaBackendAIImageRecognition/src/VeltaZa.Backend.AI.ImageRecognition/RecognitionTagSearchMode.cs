namespace VeltaZa.Backend.AI.ImageRecognition.Predictor;

/// <summary>
/// How a tag is searched: as the whole tag (the default), or word by word as the index cuts it (Standard, the lexical
/// search of the tag's words, which the program's search does).
/// </summary>
[Flags]
internal enum RecognitionTagSearchMode
{
    Default = 0,
    Standard = 1
}
