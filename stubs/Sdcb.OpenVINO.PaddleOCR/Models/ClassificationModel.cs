// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.ClassificationModel (Sdcb.OpenVINO.PaddleOCR package, not served).
using Sdcb.OpenVINO;

namespace Sdcb.OpenVINO.PaddleOCR.Models;

public abstract class ClassificationModel(ModelVersion version)
{
    public ModelVersion Version { get; } = version;

    public abstract Model CreateOVModel(OVCore core);
}
