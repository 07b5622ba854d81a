/*
 * Adds recognition-tag data to a Lucene document. A non-empty tag list becomes a raw token field
 * and a tokenized field, and a non-empty vector list becomes a binary doc-values embedding. Tags
 * and vectors are handled independently, so either may be absent.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Priravio.Diagnostics;

namespace Study.SearchEngine.Indexing
{
    public static class RecognitionTagLuceneFieldWriterUtility
    {
        public static void Write(Document document, IList<RecognitionTag>? rawTags, IList<float>? vectors, Func<IList<RecognitionTag>?, TokenStream>? createTagTokenStream)
        {
            if (rawTags != null && rawTags.Count > 0)
            {
                // A tag list with entries needs a token stream factory; with null or empty tags,
                // the factory may be null.
                Assertion.Assert(createTagTokenStream != null);

                if (rawTags is IDisposable)
                {
                    // A list that implements IDisposable is copied to an array, and both fields
                    // are built from that copy.
                    var writeableArray = rawTags.ToArray();
                    document.Add(new Field("RecognitionTags_Raw", new RecognitionTagTokenStream(writeableArray), IndexingUtility.DefaultFieldType));
                    document.Add(new Field("RecognitionTags_Token", createTagTokenStream!(writeableArray), IndexingUtility.DefaultFieldType));
                }
                else
                {
                    document.Add(new Field("RecognitionTags_Raw", new RecognitionTagTokenStream(rawTags), IndexingUtility.DefaultFieldType));
                    document.Add(new Field("RecognitionTags_Token", createTagTokenStream!(rawTags), IndexingUtility.DefaultFieldType));
                }
            }

            // Missing or empty vectors skip only the embedding; any tag fields added above stay in
            // the document.
            if (vectors == null || vectors.Count <= 0)
            {
                return;
            }

            // A float array is reinterpreted as its raw bytes in machine byte order and copied, so
            // four floats give 16 bytes; other lists go through FileMapping.CreateVectorBytes.
            document.Add(new BinaryDocValuesField("RecognitionTags_Embedding", vectors is float[] floatArray ? new BytesRef(MemoryMarshal.Cast<float, byte>(floatArray).ToArray()) : new BytesRef(FileMapping.CreateVectorBytes(vectors))));
        }
    }
}
