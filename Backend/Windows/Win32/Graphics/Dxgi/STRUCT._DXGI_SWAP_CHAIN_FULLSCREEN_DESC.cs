using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Dxgi;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_SWAP_CHAIN_FULLSCREEN_DESC
{
    internal DXGI_RATIONAL RefreshRate;
    internal DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;
    internal DXGI_MODE_SCALING Scaling;
    internal BOOL Windowed;
}
