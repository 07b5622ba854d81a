namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// The files a source keeps to.
    /// </summary>
    internal class FileFilter
    {
        public string[] IncludeExtensions { get; set; }
    }
}
