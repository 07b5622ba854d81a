namespace Windows.Win32.Graphics.Dxgi;


[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal unsafe struct DXGI_MAPPED_RECT
{
    internal int Pitch;

    internal byte* pBits;
}
