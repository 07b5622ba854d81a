// Stand-in for Sdcb.OpenVINO.OVCore (Sdcb.OpenVINO package, not served): the OpenVINO runtime core. No OpenVINO runtime
// ships here; the core holds nothing and reads no model (see PaddleOVCoreExtensions).
namespace Sdcb.OpenVINO;

public sealed class OVCore : IDisposable
{
    public void Dispose()
    {
    }
}
