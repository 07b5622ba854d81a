/*
 * Holds a shared static map from Type to TypeMetadata, null until assigned.
 */
using System;
using System.Collections.Generic;

internal class eval_ajm {
    internal static IDictionary<Type, TypeMetadata> Entries;
}
