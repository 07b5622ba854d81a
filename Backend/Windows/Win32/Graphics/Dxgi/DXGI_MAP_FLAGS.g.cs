namespace Windows.Win32.Graphics.Dxgi;


[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal enum DXGI_MAP_FLAGS : uint
{
    DXGI_MAP_READ = 0x1,
    DXGI_MAP_WRITE = 0x2,
    DXGI_MAP_DISCARD = 0x4,
}
