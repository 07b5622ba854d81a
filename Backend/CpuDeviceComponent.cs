/*
 * An empty internal class whose parameterless constructor sets no state.
 */
using System.Runtime.CompilerServices;

internal class CpuDeviceComponent
{
	public CpuDeviceComponent()
	{
	}
}
