namespace Windows.Win32.Foundation;


[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
internal struct LUID
{
    internal uint LowPart;

    internal int HighPart;
}
