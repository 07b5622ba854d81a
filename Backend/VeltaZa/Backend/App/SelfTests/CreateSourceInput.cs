namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A source to add: its folder with its index and content options, and the files it keeps to.
    /// </summary>
    internal class CreateSourceInput
    {
        public LocalSourceInfo SourceInfo { get; set; }

        public FileFilter CustomFileFilter { get; set; }
    }
}
