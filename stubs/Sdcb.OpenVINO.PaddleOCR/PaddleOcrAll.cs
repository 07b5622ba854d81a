// Stand-in for Sdcb.OpenVINO.PaddleOCR.PaddleOcrAll (Sdcb.OpenVINO.PaddleOCR package, not served). THIS IS NOT AN OCR
// ENGINE: no served package does OCR (PaddleOCR on OpenVINO needs its native runtime), so Run says so and recognises no text.
using OpenCvSharp;
using Sdcb.OpenVINO.PaddleOCR.Models;

namespace Sdcb.OpenVINO.PaddleOCR;

public sealed class PaddleOcrAll : IDisposable
{
    public const string NoEngineMessage =
        "No OCR engine ships in this build: PaddleOCR/OpenVINO (Sdcb.OpenVINO.PaddleOCR) is a stand-in and recognises no text.";

    public PaddleOcrAll(FullOcrModel model)
    {
        Model = model ?? throw new ArgumentNullException(nameof(model));
    }

    public FullOcrModel Model { get; }

    public bool AllowRotateDetection { get; set; }

    public bool Enable180Classification { get; set; }

    public PaddleOcrResult Run(Mat src)
    {
        throw new NotSupportedException(NoEngineMessage);
    }

    public void Dispose()
    {
    }
}
