// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.Online.OnlineClassificationModel (Sdcb.OpenVINO.PaddleOCR package, not
// served): the name and version of a published classification model (nothing is downloaded here).
namespace Sdcb.OpenVINO.PaddleOCR.Models.Online;

public record OnlineClassificationModel(string Name, ModelVersion Version)
{
    public static OnlineClassificationModel ChineseMobileV2 => new("ch_ppocr_mobile_v2.0_cls", ModelVersion.V2);
}
