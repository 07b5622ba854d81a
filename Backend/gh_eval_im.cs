/*
 * Builds three shared string FieldType instances once, in the static constructor. Each starts from
 * a new FieldType, is configured through gh_eval_in.a and is passed through gh_eval_in.eval_a.
 */
using VeltaZa.Common;
using VeltaZa.Common.Collections;

internal class StringFieldTypes :
gh_eval_in {

  public static readonly Lucene.Net.Documents.FieldType Minimum;

  public static readonly Lucene.Net.Documents.FieldType Low;

  public static readonly Lucene.Net.Documents.FieldType Balance;

  static StringFieldTypes() {
    Lucene.Net.Documents.FieldType fieldType;
    Lucene.Net.Documents.FieldType configured;
    fieldType = new Lucene.Net.Documents.FieldType();
    // All three lambdas make the same calls, eval_f then eval_a, so Minimum, Low and Balance get
    // identical settings, each built from its own FieldType.
    configured = gh_eval_in.a(in fieldType, type => {
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_a(type);
    });
    StringFieldTypes.Minimum = gh_eval_in.eval_a(in configured);
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_a(type);
    });
    StringFieldTypes.Low = gh_eval_in.eval_a(in configured);
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_a(type);
    });
    StringFieldTypes.Balance = gh_eval_in.eval_a(in configured);
  }
}
