// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.ModelVersion (Sdcb.OpenVINO.PaddleOCR package, not served).
namespace Sdcb.OpenVINO.PaddleOCR.Models;

public enum ModelVersion
{
    V2,
    V3,
    V4,
}
