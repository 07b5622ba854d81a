namespace Windows.Win32.Graphics.Dxgi;
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_RGBA
{
    internal float r;
    internal float g;
    internal float b;
    internal float a;
}
