// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.Details.FileClassificationModel (Sdcb.OpenVINO.PaddleOCR package, not
// served): a text-direction classification model read from a model directory.
using Sdcb.OpenVINO;

namespace Sdcb.OpenVINO.PaddleOCR.Models.Details;

public class FileClassificationModel(string directoryPath, ModelVersion version) : ClassificationModel(version)
{
    public string DirectoryPath { get; } = directoryPath;

    public override Model CreateOVModel(OVCore core) => core.ReadDirectoryPaddleModel(DirectoryPath);
}
