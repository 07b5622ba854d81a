// Stand-in for Sdcb.OpenVINO.PaddleOCR.PaddleOVCoreExtensions (Sdcb.OpenVINO.PaddleOCR package, not served). No OpenVINO
// runtime ships here: reading a Paddle model checks the file is there, then says no engine can load it.
using Sdcb.OpenVINO;

namespace Sdcb.OpenVINO.PaddleOCR;

public static class PaddleOVCoreExtensions
{
    public static Model ReadDirectoryPaddleModel(this OVCore core, string directory, string modelFileName = "inference.pdmodel")
    {
        string path = Path.Combine(directory, modelFileName);
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("Paddle model file not found: " + path, path);
        }
        throw new NotSupportedException(PaddleOcrAll.NoEngineMessage);
    }
}
