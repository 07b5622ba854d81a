namespace Windows.Win32.Graphics.Dxgi;


[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct DXGI_FRAME_STATISTICS
{
    internal uint PresentCount;

    internal uint PresentRefreshCount;

    internal uint SyncRefreshCount;

    internal long SyncQPCTime;

    internal long SyncGPUTime;
}
