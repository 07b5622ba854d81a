namespace VeltaZa.AI.Predictor.API;

using System.Diagnostics;

/// <summary>
/// Stores predictor information.
/// </summary>
[DebuggerDisplay("Name = {ModelName}")]
public class PredictorDef {
  /// <summary>
  /// Only the name is required; the display name, description and help link stay null when omitted.
  /// </summary>
  public PredictorDef(ModelName name, string displayName = null, string description = null, string helpLink = null) {
    this.ModelName = name;
    this.DisplayName = displayName;
    this.Description = description;
    this.HelpLink = helpLink;
  }

  /// <summary>
  /// Gets name of the predictor.
  /// </summary>
  public ModelName ModelName { get; }

  /// <summary>
  /// Gets display name of the predictor.
  /// </summary>
  public string DisplayName { get; }

  /// <summary>
  /// Gets description of the predictor.
  /// </summary>
  public string Description { get; }

  /// <summary>
  /// Help link for this model.
  /// </summary>

  public string HelpLink { get; }

  /// <summary>
  /// Goes through the ModelName-to-string conversion, so a definition can stand wherever a model
  /// name string is expected.
  /// </summary>
  public static implicit operator string(PredictorDef obj) {
    return obj.ModelName;
  }

  public override string ToString() {
    return this.ModelName;
  }
}
