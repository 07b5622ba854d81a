// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.FullOcrModel (Sdcb.OpenVINO.PaddleOCR package, not served): detection,
// optional classification and recognition models together.
namespace Sdcb.OpenVINO.PaddleOCR.Models;

public class FullOcrModel(DetectionModel detectionModel, ClassificationModel? classificationModel, RecognizationModel recognizationModel)
{
    public DetectionModel DetectionModel { get; } = detectionModel;

    public ClassificationModel? ClassificationModel { get; } = classificationModel;

    public RecognizationModel RecognizationModel { get; } = recognizationModel;
}
