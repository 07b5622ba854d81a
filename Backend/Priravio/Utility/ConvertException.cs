/*
 * Exception type for conversion failures, with the three standard constructors, marked
 * serializable.
 */
using System;

namespace Priravio.Utility
{
	[Serializable]
	internal class ConvertException : Exception
	{
		public ConvertException() { }
		public ConvertException(string message) : base(message) { }
		public ConvertException(string message, Exception inner) : base(message, inner) { }
	}
}
