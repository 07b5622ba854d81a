using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Dxgi;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_SURFACE_DESC
{
    internal uint Width;
    internal uint Height;
    internal DXGI_FORMAT Format;
    internal DXGI_SAMPLE_DESC SampleDesc;
}
