// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.Details.FileDetectionModel (Sdcb.OpenVINO.PaddleOCR package, not served):
// a detection model read from a model directory.
using Sdcb.OpenVINO;

namespace Sdcb.OpenVINO.PaddleOCR.Models.Details;

public class FileDetectionModel(string directoryPath, ModelVersion version) : DetectionModel(version)
{
    public string DirectoryPath { get; } = directoryPath;

    public override Model CreateOVModel(OVCore core) => core.ReadDirectoryPaddleModel(DirectoryPath);
}
