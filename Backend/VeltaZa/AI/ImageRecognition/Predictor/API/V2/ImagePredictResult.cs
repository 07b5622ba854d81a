/*
 * Disposable wrapper around the sequence of tags produced by a prediction.
 */
namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public class ImagePredictResult : IDisposable
{
    private bool _isDisposed;

    public IEnumerable<TagItem> Tags { get; protected set; }

    public ImagePredictResult(IEnumerable<TagItem> tags)
    {
        Tags = tags;
    }

    /// <summary>
    /// Disposes Tags only when the sequence itself is disposable, and the flag makes any repeated
    /// call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        if (Tags is IDisposable disposableTags)
        {
            disposableTags.Dispose();
        }

        _isDisposed = true;
    }
}
