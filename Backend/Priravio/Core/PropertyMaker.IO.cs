/*
 * Provides Begin and End hooks with an optional segment. Calls are dropped unless the caller
 * compiles with DEBUG, and debuggers step over them.
 */
using System.Diagnostics;

namespace Priravio.Core;

internal class PropertyMakerTrace
{
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void Begin(string segment = null)
    {
	}

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    public static void End(string segment = null)
    {
	}
}
