/*
 * Maps the SpacePrefer value of a gh_eval_jb options argument to Lucene storage choices: whether a
 * field value is stored, and which prebuilt FieldType to use for text, keyword and string fields.
 * Each method is a plain switch over gh_eval_pj, and any value not listed falls to the Balance
 * type. The string mapping has no separate Efficiency entry.
 */
using VeltaZa.Common;
using VeltaZa.Common.Collections;

internal static class FieldTypeSelector {

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  public static Lucene.Net.Documents.Field.Store GetStore(in gh_eval_jb options) {
    // Efficiency is the only preference that stores values; Minimum, Low, Balance and any unlisted
    // value all yield Store.NO.
    if (options.SpacePrefer == gh_eval_pj.Efficiency) {
      return Lucene.Net.Documents.Field.Store.YES;
    }
    return Lucene.Net.Documents.Field.Store.NO;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  public static Lucene.Net.Documents.FieldType GetTextFieldType(in gh_eval_jb options) {
    switch (options.SpacePrefer) {
      case gh_eval_pj.Minimum: {
        return TextFieldTypes.Minimum;
      }
      case gh_eval_pj.Low: {
        return TextFieldTypes.Low;
      }
      case gh_eval_pj.Efficiency: {
        return TextFieldTypes.Efficiency;
      }
      case gh_eval_pj.Balance:
      // Integer values cast to gh_eval_pj that match no named member also land here and get the
      // Balance type.
      default: {
        return TextFieldTypes.Balance;
      }
    }
  }

  /// <summary>
  /// Same mapping as GetTextFieldType, but the FieldType instances come from gh_eval_ii.
  /// </summary>
  public static Lucene.Net.Documents.FieldType GetKeywordFieldType(in gh_eval_jb options) {
    switch (options.SpacePrefer) {
      case gh_eval_pj.Minimum: {
        return gh_eval_ii.eval_a;
      }
      case gh_eval_pj.Low: {
        return gh_eval_ii.b;
      }
      case gh_eval_pj.Efficiency: {
        return gh_eval_ii.eval_d;
      }
      case gh_eval_pj.Balance:
      default: {
        return gh_eval_ii.eval_c;
      }
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  public static Lucene.Net.Documents.FieldType GetStringFieldType(in gh_eval_jb options) {
    switch (options.SpacePrefer) {
      case gh_eval_pj.Minimum: {
        return StringFieldTypes.Minimum;
      }
      case gh_eval_pj.Low: {
        return StringFieldTypes.Low;
      }
      // Efficiency shares the Balance string type because StringFieldTypes defines no Efficiency
      // member.
      case gh_eval_pj.Balance:
      case gh_eval_pj.Efficiency:
      default: {
        return StringFieldTypes.Balance;
      }
    }
  }
}
