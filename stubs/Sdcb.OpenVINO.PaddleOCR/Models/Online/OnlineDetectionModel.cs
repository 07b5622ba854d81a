// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.Online.OnlineDetectionModel (Sdcb.OpenVINO.PaddleOCR package, not served):
// the name and version of a published detection model (nothing is downloaded here).
namespace Sdcb.OpenVINO.PaddleOCR.Models.Online;

public record OnlineDetectionModel(string Name, ModelVersion Version)
{
    public static OnlineDetectionModel ChineseV4 => new("ch_PP-OCRv4_det", ModelVersion.V4);
}
