/*
 * Forwards an assertion check to a shared assertion routine, along with the condition's source
 * text, the calling member, the file and the line.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal class DebugAssert
{
	public const bool Enabled = true;

	[DebuggerStepThrough]
	public static void Check([DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression("condition")] string? expression = null, [CallerMemberName] string? memberName = null, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
	{
		Priravio.Diagnostics.Assertion.AssertCore(condition, message, expression, memberName, filePath, lineNumber);
	}
}
