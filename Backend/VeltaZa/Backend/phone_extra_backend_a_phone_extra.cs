/*
 * Builds four immutable Lucene field configurations once, in the static constructor, for use when
 * adding fields to documents. Each one starts from a new FieldType, has its flags set through the
 * inherited Configure helper and a lambda, and is then frozen. Freezing means a later attempt to
 * change a shared instance fails instead of silently altering every field that uses it.
 */
using Antlr4.Runtime;
using Lucene.Net.Analysis.TokenAttributes;
using System.Runtime.CompilerServices;
using Lucene.Net.Documents;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
namespace VeltaZa.Backend
{
    internal class SearchFieldTypes : FieldTypeConfigurator
    {
        public static readonly FieldType IndexedText;
        public static readonly FieldType IndexedWithTermVectors;
        public static readonly FieldType IndexedWithOffsets;
        public static readonly FieldType StoredWithPayloads;

        /// <summary>
        /// Inside each lambda, the helper calls run after IsStored is set, and when a helper sets
        /// the same property, the helper's value wins. Freeze must come last because a frozen type
        /// rejects further changes.
        /// </summary>
        static SearchFieldTypes()
        {
            FieldType fieldType, configured;
            fieldType = new FieldType();
            configured = Configure(in fieldType, type =>
            {
                type.IsStored = false;
                SetIndexedTokenized(type);
                SetPositions(type);
            });
            IndexedText = Freeze(in configured);
            fieldType = new FieldType();
            configured = Configure(in fieldType, type =>
            {
                type.IsStored = false;
                SetIndexedTokenized(type);
                SetTermVectors(type);
            });
            IndexedWithTermVectors = Freeze(in configured);
            fieldType = new FieldType();
            configured = Configure(in fieldType, type =>
            {
                type.IsStored = false;
                SetIndexedTokenized(type);
                SetTermVectorsWithOffsets(type);
            });
            IndexedWithOffsets = Freeze(in configured);
            fieldType = new FieldType();
            configured = Configure(in fieldType, type =>
            {
                type.IsStored = true;
                SetIndexedTokenized(type);
                SetFullTermVectors(type);
            });
            StoredWithPayloads = Freeze(in configured);
        }
    }
}
