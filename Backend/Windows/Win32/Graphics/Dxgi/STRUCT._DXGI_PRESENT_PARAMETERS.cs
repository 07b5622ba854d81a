using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_PRESENT_PARAMETERS
{
    internal uint DirtyRectsCount;
    internal unsafe RECT* pDirtyRects;
    internal unsafe RECT* pScrollRect;
    internal unsafe global::System.Drawing.Point* pScrollOffset;
}
