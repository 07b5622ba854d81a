namespace Windows.Win32.Graphics.Dxgi;


[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal enum DXGI_ENUM_MODES : uint
{
    DXGI_ENUM_MODES_INTERLACED = 0x00000001,
    DXGI_ENUM_MODES_SCALING = 0x00000002,
    DXGI_ENUM_MODES_STEREO = 0x00000004,
    DXGI_ENUM_MODES_DISABLED_STEREO = 0x00000008,
}
