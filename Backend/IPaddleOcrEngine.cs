/// <summary>
/// The queued PaddleOCR engine the test controller can release.
/// </summary>
internal interface IPaddleOcrEngine : IDisposable
{
}
