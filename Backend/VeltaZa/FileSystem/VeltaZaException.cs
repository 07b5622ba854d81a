/*
 * General application exception with the parameterless, message, and message-plus-inner
 * constructors, each forwarding to Exception.
 */
using System;

namespace VeltaZa.FileSystem;

[Serializable]
class VeltaZaException : Exception
{
	public VeltaZaException()
	{
	}

	public VeltaZaException(string message)
		: base(message)
	{
	}

	public VeltaZaException(string message, Exception inner)
		: base(message, inner)
	{
	}
}
