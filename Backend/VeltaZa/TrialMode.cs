/*
 * Trial variants as distinct power-of-two codes, with None as 0.
 */
namespace VeltaZa;

enum TrialMode
{
	None     = 0,
	Basic    = 32,
	Files    = 128,
	Database = 512
}
