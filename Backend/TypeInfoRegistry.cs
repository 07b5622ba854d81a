using System;
using System.Collections.Generic;

class TypeInfoRegistry
{
    internal static IDictionary<Type, TypeInfoEntry> Entries;

    [NonSerialized]
    private string label;
}
