using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi.Common;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal partial struct DXGI_GAMMA_CONTROL_CAPABILITIES
{
    internal BOOL ScaleAndOffsetSupported;
    internal float MaxConvertedValue;
    internal float MinConvertedValue;
    internal uint NumGammaControlPoints;
    internal __float_1025 ControlPointPositions;
}
