/// <summary>
/// Reads file version metadata from the file of the assembly containing this class.
/// </summary>
internal class VersionInfoProvider : ApplicationServiceBase
{
    public VersionInfoProvider(global::System.IServiceProvider serviceProvider)
      : base(serviceProvider)
    {
    }

    public global::System.Diagnostics.FileVersionInfo GetFileVersionInfo()
    {
      // Uses the path of the assembly that defines this class, not the caller's.
      return global::System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof (VersionInfoProvider).Assembly.Location);
    }
}
