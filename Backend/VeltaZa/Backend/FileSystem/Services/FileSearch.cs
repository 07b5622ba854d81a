/*
 * Names the file search flow stages, indexing plus change scanning, detection and handling, as
 * strings.
 */
namespace VeltaZa.Backend.FileSystem.Services;

[ExportTarget("Frontend")]
internal class SearchFileFlowEvent
{
    public const string Indexing = "Indexing";
    public const string ChangeScan = "ChangeScan";
    public const string ChangeDetect = "ChangeDetect";
    public const string ChangeHandle = "ChangeHandle";
}
