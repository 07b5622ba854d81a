/*
 * Builds, once in the static constructor, one shared FieldType for analyzed text that is indexed
 * with frequencies, positions and offsets and keeps full term vectors, while the value itself is
 * not stored.
 */
using System;
using VeltaZa.Common;
using VeltaZa.Common.Collections;

internal class TermVectorFieldTypes :
gh_eval_in {

  public static readonly Lucene.Net.Documents.FieldType AnalyzedWithTermVectors;

  static TermVectorFieldTypes() {
    Lucene.Net.Documents.FieldType fieldType;
    Lucene.Net.Documents.FieldType configured;
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      type.IsIndexed = true;
      type.IsTokenized = true;
      type.StoreTermVectors = true;
      type.StoreTermVectorOffsets = true;
      type.StoreTermVectorPositions = true;
      type.IndexOptions = Lucene.Net.Index.IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
      // Lucene accepts term vector payloads only together with term vector positions, which are
      // enabled above.
      type.StoreTermVectorPayloads = true;
      type.IsStored = false;
      // Keeping norms lets field length still affect scoring.
      type.OmitNorms = false;
    });
    TermVectorFieldTypes.AnalyzedWithTermVectors = gh_eval_in.eval_a(in configured);
  }
}
