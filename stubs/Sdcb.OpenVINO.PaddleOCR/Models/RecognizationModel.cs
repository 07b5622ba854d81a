// Stand-in for Sdcb.OpenVINO.PaddleOCR.Models.RecognizationModel (Sdcb.OpenVINO.PaddleOCR package, not served): a text
// recognition model and its label dictionary (index 0 is the CTC blank "#", 1..n the dictionary, n+1 a space).
using Sdcb.OpenVINO;

namespace Sdcb.OpenVINO.PaddleOCR.Models;

public abstract class RecognizationModel(ModelVersion version)
{
    public ModelVersion Version { get; } = version;

    public abstract Model CreateOVModel(OVCore core);

    public abstract string GetLabelByIndex(int i);

    public static string GetLabelByIndex(int i, IReadOnlyList<string> labels)
    {
        return i switch
        {
            0 => "#",
            var x when x > 0 && x <= labels.Count => labels[x - 1],
            var x when x == labels.Count + 1 => " ",
            _ => throw new Exception($"Unable to GetLabelByIndex: index {i} out of range {labels.Count}, OCR model or labels not matched?"),
        };
    }
}
