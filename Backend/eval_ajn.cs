/*
 * Resolves TypeMetadata for a type, either from a shared concurrent registry or from a per-type
 * generic cache. The static constructor seeds the registry with five types before Get runs, so
 * those types take a single lookup. Any other type is reached through reflection on the closed
 * generic cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

internal class TypeMetadataProvider {
    public static readonly Type ShortType = TypeMetadataCache<short>.TargetType;

    public static readonly Type IntType = TypeMetadataCache<int>.TargetType;

    public static readonly Type LongType = TypeMetadataCache<long>.TargetType;

    public static readonly Type StringType = TypeMetadataCache<string>.TargetType;

    public static readonly Type BoolType = TypeMetadataCache<bool>.TargetType;

    public static readonly Type ObjectType = TypeMetadataCache<object>.TargetType;

    static TypeMetadataProvider() {
        // The seed list includes DateTime but not short, so Get(ShortType) takes the reflection
        // path below.
        TypeMetadataRegistry.Entries = new ConcurrentDictionary<Type, TypeMetadata>(
            new Dictionary<Type, TypeMetadata> {
                { TypeMetadataCache<int>.TargetType, TypeMetadataCache<int>.Metadata },
                { TypeMetadataCache<long>.TargetType, TypeMetadataCache<long>.Metadata },
                { TypeMetadataCache<string>.TargetType, TypeMetadataCache<string>.Metadata },
                { TypeMetadataCache<bool>.TargetType, TypeMetadataCache<bool>.Metadata },
                { TypeMetadataCache<DateTime>.TargetType, TypeMetadataCache<DateTime>.Metadata },
            });
    }

    public static TypeMetadata Get<T>() {
        return TypeMetadataCache<T>.Metadata;
    }

    public static TypeMetadata Get(Type type) {
        TypeMetadata metadata;

        if (type == null) {
            throw new ArgumentNullException(nameof(type));
        }

        if (TypeMetadataRegistry.Entries.TryGetValue(type, out metadata)) {
            return metadata;
        }

        // Closes the generic cache over the runtime type, for example typeof(Guid) gives
        // TypeMetadataCache<Guid>, and reads its public static Metadata field. The result is not
        // stored in Entries, so each later call for that type repeats this reflection.
        metadata = (TypeMetadata)typeof(TypeMetadataCache<>)
                .MakeGenericType(type)
                .GetField("Metadata", BindingFlags.Static | BindingFlags.Public)!
                .GetValue(null)!;

        return metadata;
    }
}
