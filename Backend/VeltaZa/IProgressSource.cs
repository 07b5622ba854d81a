/*
 * Exposes a settable ProgressState and a text description of the work being tracked.
 */
namespace VeltaZa;

interface IProgressSource
{
	ProgressState Progress { get; set; }

	string Describe();
}
