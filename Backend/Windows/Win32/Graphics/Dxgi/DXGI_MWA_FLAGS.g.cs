namespace Windows.Win32.Graphics.Dxgi;


[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal enum DXGI_MWA_FLAGS : uint
{
    DXGI_MWA_NO_WINDOW_CHANGES = 1 << 0,
    DXGI_MWA_NO_ALT_ENTER = 1 << 1,
    DXGI_MWA_NO_PRINT_SCREEN = 1 << 2,
    DXGI_MWA_VALID = 0x7,
}
