/*
 * Provides Begin and End hooks taking an optional segment. Calls to them vanish unless the calling
 * build defines DEBUG.
 */
using System.Diagnostics;

namespace Priravio.Core;

internal class FunctionMakerTrace
{
    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    public static void Begin(string segment = null)
    {
	}

    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void End(string segment = null)
    {
	}
}
