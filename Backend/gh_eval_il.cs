/*
 * Builds four shared text FieldType instances once, in the static constructor, one for each space
 * preference. Each starts as a new FieldType, is configured by a lambda through gh_eval_in.a and
 * is passed through gh_eval_in.eval_a before it is assigned to its readonly field.
 */
using VeltaZa.Common;
using VeltaZa.Common.Collections;

internal class TextFieldTypes :
gh_eval_in {

  public static readonly Lucene.Net.Documents.FieldType Minimum;

  public static readonly Lucene.Net.Documents.FieldType Low;

  public static readonly Lucene.Net.Documents.FieldType Balance;

  public static readonly Lucene.Net.Documents.FieldType Efficiency;

  static TextFieldTypes() {
    Lucene.Net.Documents.FieldType fieldType;
    Lucene.Net.Documents.FieldType configured;
    fieldType = new Lucene.Net.Documents.FieldType();
    // All four lambdas call eval_f and differ only in the second helper call and in the IsStored
    // flag.
    configured = gh_eval_in.a(in fieldType, type => {
      type.IsStored = false;
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_e(type);
    });
    TextFieldTypes.Minimum = gh_eval_in.eval_a(in configured);
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      type.IsStored = false;
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_d(type);
    });
    TextFieldTypes.Low = gh_eval_in.eval_a(in configured);
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      type.IsStored = false;
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_c(type);
    });
    TextFieldTypes.Balance = gh_eval_in.eval_a(in configured);
    fieldType = new Lucene.Net.Documents.FieldType();
    configured = gh_eval_in.a(in fieldType, type => {
      // Efficiency is the only text type with IsStored true, which matches GetStore answering
      // Store.YES only for Efficiency.
      type.IsStored = true;
      gh_eval_in.eval_f(type);
      gh_eval_in.eval_b(type);
    });
    TextFieldTypes.Efficiency = gh_eval_in.eval_a(in configured);
  }
}
