// Stand-in for Sdcb.OpenVINO.Model (Sdcb.OpenVINO package, not served): an OpenVINO model. No OpenVINO runtime ships
// here, so no model is ever read into one (see PaddleOVCoreExtensions).
namespace Sdcb.OpenVINO;

public sealed class Model : IDisposable
{
    private Model()
    {
    }

    public void Dispose()
    {
    }
}
