namespace Priravio.Diagnostics.Trace
{
    enum TraceLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
