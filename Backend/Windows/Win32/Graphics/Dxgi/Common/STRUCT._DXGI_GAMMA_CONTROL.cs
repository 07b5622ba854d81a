using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi.Common;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal partial struct DXGI_GAMMA_CONTROL
{
    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_RGB Scale;
    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_RGB Offset;
    internal __DXGI_RGB_1025 GammaCurve;
}
