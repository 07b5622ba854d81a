/*
 * Holds string constants used as message keys; each key starts with the Prefix value, followed by
 * an underscore-separated phrase.
 */
namespace VeltaZa.Backend.FileSystem.Extensions;

internal class NtfsDatabaseMessageKeys {
    public const string Prefix = "NtfsDatabase.";
    public const string NodeIndexMismatch = "NtfsDatabase.NodeIndex_Mismatch";
    public const string ParentNodeIndexLoopReference = "NtfsDatabase.ParentNodeIndex_Loop_Reference";
    public const string CouldNotFindOversizeRecord = "NtfsDatabase.Could_not_find_oversize_record";
    public NtfsDatabaseMessageKeys() {
    }
}
