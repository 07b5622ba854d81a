namespace Windows.Win32.Graphics.Dxgi;


[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal enum DXGI_CREATE_FACTORY_FLAGS : uint
{
    DXGI_CREATE_FACTORY_DEBUG = 0x1,
}
