/*
 * Provides Begin and End hooks taking an optional segment. They exist only in DEBUG builds of the
 * caller and are skipped when stepping in a debugger.
 */
using System.Diagnostics;

namespace Priravio.Core;

internal class XmlRuleFactoryTrace
{
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void Begin(string segment = null)
    {
	}

    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void End(string segment = null)
    {
	}
}
