/*
 * Serializable settings record: an on/off flag, an optional nullable DetectionThreshold, and a
 * ModelTypes array.
 */
namespace VeltaZa.Backend.Startup.Options;

[Serializable]
internal record FaceRecognitionOptions
{
    public Boolean Enabled { get; set; }
    public Single? DetectionThreshold { get; set; }
    public FaceModelType[] ModelTypes { get; set; }
}
