/*
 * Provides building blocks for assembling Lucene FieldType settings. Configure runs a
 * caller-supplied lambda on an instance and returns it, each Set helper writes a fixed group of
 * flags, and Freeze locks the result. Each helper overwrites only the properties it names, so when
 * several are combined, the later call decides any property they share.
 */
using Antlr4.Runtime;
using Lucene.Net.Analysis.TokenAttributes;
using System;
using System.Runtime.CompilerServices;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
namespace VeltaZa.Backend
{
    internal class FieldTypeConfigurator
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static FieldType Configure(in FieldType fieldType, Action<FieldType> configure)
        {
            configure.Invoke(fieldType);
            return fieldType;
        }

        protected static FieldType Freeze(in FieldType fieldType)
        {
            fieldType.Freeze();
            return fieldType;
        }

        protected static void SetIndexedTokenized(FieldType fieldType)
        {
            fieldType.IsIndexed = true;
            fieldType.IsTokenized = true;
        }

        protected static void SetPositions(FieldType fieldType)
        {
            fieldType.IsIndexed = true;
            fieldType.IsTokenized = true;
            fieldType.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS;
        }

        protected static void SetTermVectors(FieldType fieldType)
        {
            fieldType.IsIndexed = true;
            fieldType.StoreTermVectors = true;
            fieldType.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS;
        }

        protected static void SetTermVectorsWithOffsets(FieldType fieldType)
        {
            // IsIndexed is not set here, so callers need to pair this with SetIndexedTokenized if
            // the field is to be indexed.
            fieldType.StoreTermVectors = true;
            fieldType.StoreTermVectorOffsets = true;
            fieldType.StoreTermVectorPositions = true;
            fieldType.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
        }

        protected static void SetFullTermVectors(FieldType fieldType)
        {
            fieldType.StoreTermVectors = true;
            fieldType.StoreTermVectorOffsets = true;
            fieldType.StoreTermVectorPositions = true;
            fieldType.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
            fieldType.StoreTermVectorPayloads = true;
            // Besides term vectors with payloads, this also stores the original value and keeps
            // norms.
            fieldType.IsStored = true;
            fieldType.OmitNorms = false;
        }

        protected static void SetUnstoredPositions(FieldType fieldType)
        {
            fieldType.IsStored = false;
            fieldType.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS;
        }
    }
}
