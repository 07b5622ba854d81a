using System;
using System.Collections.Generic;

internal class TypeMetadataRegistry {
    internal static IDictionary<Type, TypeMetadata> Entries;
}
