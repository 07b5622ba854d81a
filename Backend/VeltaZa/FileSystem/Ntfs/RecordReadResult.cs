/*
 * Outcome codes for reading a record; Fail is -1 and the other nonzero codes are distinct powers
 * of two.
 */
namespace VeltaZa.FileSystem.Ntfs;

enum RecordReadResult
{
	None      = 0,
	Fail      = -1,
	Ok        = 2,
	Truncated = 16,
	Fragment  = 64,
	Skipped   = 256
}
