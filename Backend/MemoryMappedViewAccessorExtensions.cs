/*
 * Builds a string from length bytes at offset in a memory-mapped view by pinning its pointer, and
 * releases the pointer in a finally block.
 */
using System.IO.MemoryMappedFiles;

internal static class MemoryMappedViewAccessorExtensions
{
	public static unsafe string ReadString(this MemoryMappedViewAccessor accessor, long offset, int length)
	{
		byte* ptr = null;
		accessor.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
		try
		{
			// PointerOffset is added because the acquired pointer addresses the start of the
			// mapped view, not the accessor's own position.
			return new string((sbyte*)(ptr + accessor.PointerOffset + offset), 0, length);
		}
		finally
		{
			accessor.SafeMemoryMappedViewHandle.ReleasePointer();
		}
	}
}
