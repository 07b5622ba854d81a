/*
 * Indexing stages numbered 0 to 4, from Idle through Scanning, Indexing and Merging to Completed.
 */
namespace VeltaZa;

enum IndexingStage
{
	Idle      = 0,
	Scanning  = 1,
	Indexing  = 2,
	Merging   = 3,
	Completed = 4
}
