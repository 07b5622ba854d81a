namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// The image recognition tagging of a source's pictures while it is indexed, as a task whose resources are budgeted.
/// </summary>
internal sealed class ImageRecognitionTaggingTask
{
}
