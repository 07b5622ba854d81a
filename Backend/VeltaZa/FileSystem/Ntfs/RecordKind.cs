/*
 * Byte-sized tag that marks a record as a file or a directory.
 */
namespace VeltaZa.FileSystem.Ntfs;

enum RecordKind : byte
{
	File      = 0,
	Directory = 1
}
