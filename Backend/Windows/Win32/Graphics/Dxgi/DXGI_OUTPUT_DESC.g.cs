namespace Windows.Win32.Graphics.Dxgi;


[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_OUTPUT_DESC
{
    internal __char_32 DeviceName;

    internal global::Windows.Win32.Foundation.RECT DesktopCoordinates;

    internal global::Windows.Win32.Foundation.BOOL AttachedToDesktop;

    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_ROTATION Rotation;

    internal global::Windows.Win32.Graphics.Gdi.HMONITOR Monitor;
}
