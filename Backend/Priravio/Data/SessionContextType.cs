/*
 * Enumerates five session context kinds, with Default as the zero value.
 */
using System;

#nullable enable

namespace Priravio.Data
{
    enum SessionContextType
    {
        Default,
        ThreadStatic,
        CallContext,
        AsyncLocal,
        Web,
    }
}
