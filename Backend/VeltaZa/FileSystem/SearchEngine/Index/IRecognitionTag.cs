/*
 * Read-only recognition tag label paired with a float ratio.
 */
namespace VeltaZa.FileSystem.SearchEngine.Index;

interface IRecognitionTag
{
	string Tag { get; }

	float Ratio { get; }
}
